/*
 * Moves a camera from its starting pose to a fixed pose picked by the current mission, and runs
 * the katamari simulation with a fixed step on every frame. The position is blended over one
 * second first. The rotation is then blended over a further 1.25 seconds. IsEnd reports when both
 * blends are done. CanChangeAreaCamera tells callers whether the mission and player 1's diameter
 * fall in the range where this move applies. ResetCamera restores the starting pose and clears
 * both timers.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraAreaChange : MonoBehaviour
{
    [SerializeField]
    private Transform _cameraTran;

    private float _posTime = 0f;
    private float _rotTime = 0f;

    private int index;

    private Vector3 _startPos;
    private Quaternion _startRot;

    private PS2KatamariSimulation _PS2Simulation;

    private Vector3[] _pos = new Vector3[]
    {
        new Vector3(-102f,15.4f,-10.6f),
        new Vector3(-45.705f, 9.314f, 19.802f),
        new Vector3(-159.35f, 14.66f, 62.15f)
    };


    private Quaternion[] _rot = new Quaternion[]
    {
        Quaternion.Euler(30f,-90f,0f),
        Quaternion.Euler(27.5f, 168.3f, 0f),
        Quaternion.Euler(17f, 182.27f, 0f)
    };

    private void Start()
    {
        _PS2Simulation = FindObjectOfType<PS2KatamariSimulation>();

        _startPos = _cameraTran.position;
        _startRot = _cameraTran.rotation;

        var gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

        // Row order in _pos and _rot is MAS5 = 0, MAS8 = 1, MAS7 = 2; any other mission leaves
        // index at its default of 0.
        if(gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS5)
        {
            index = 0;
        }

        if(gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS8)
        {
            index = 1;
        }

        if(gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS7)
        {
            index = 2;
        }
    }

    private void Update()
    {
        // 130 / 3900 is a fixed 1/30 step on every frame, whatever the frame time.
        _PS2Simulation.DoTick(130f / 3900);

        _posTime += 1f * Time.deltaTime;
        if(_posTime>1f)
        {
            _posTime = 1f;
        }

        _cameraTran.position = Vector3.Lerp(_startPos, _pos[index], _posTime);

        // The rotation starts only after the position has arrived. At 0.8 per second it takes 1.25
        // s, so a full move takes about 2.25 s.
        if(_posTime >= 1f)
        {
            _rotTime += 0.8f * Time.deltaTime;
            if(_rotTime > 1f)
            {
                _rotTime = 1f;
            }
            _cameraTran.rotation = Quaternion.Lerp(_startRot, _rot[index], _rotTime);
        }
    }

    public bool IsEnd()
    {
        return (_posTime >= 1f && _rotTime >= 1f);
    }

    public bool CanChangeAreaCamera()
    {
        var gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

        List<DefineEnum.GAMEINFO_MIS> missionList = new List<DefineEnum.GAMEINFO_MIS>();

        missionList.Add(DefineEnum.GAMEINFO_MIS.MAS5);
        missionList.Add(DefineEnum.GAMEINFO_MIS.MAS7);
        missionList.Add(DefineEnum.GAMEINFO_MIS.MAS8);

        if(missionList.IndexOf(gWork.playMission)==-1)
        {
            return false;
        }

        // Diameter bounds include the lower value and exclude the upper: MAS5 uses 450–699, MAS8
        // uses 1500–4999 and MAS7 uses 3000–4499.
        if(gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS5 && gWork.katamariDiameterInt[Define.PLAYER_1] >= 450 && gWork.katamariDiameterInt[Define.PLAYER_1] < 700)
        {
            return true;
        }
        if(gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS8 && gWork.katamariDiameterInt[Define.PLAYER_1] >= 1500 && gWork.katamariDiameterInt[Define.PLAYER_1] < 5000)
        {
            return true;
        }
        if(gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS7 && gWork.katamariDiameterInt[Define.PLAYER_1] >= 3000 && gWork.katamariDiameterInt[Define.PLAYER_1] < 4500)
        {
            return true;
        }

        return false;
    }

    public void ResetCamera()
    {
        _cameraTran.position = _startPos;
        _cameraTran.rotation = _startRot;

        _posTime = _rotTime = 0f;
    }
}
