/*
 * Drives a small walkable planet: instead of moving the character, it turns the sphere transform
 * under it so the character appears to walk across the surface. Update reads pad 0 (stick or
 * d-pad) into _leftRight/_upDown, turns the character model toward that direction and plays walk
 * or stop1. LateUpdate then rotates the sphere by those values, scaled by speed and a capsule-cast
 * obstacle check, and ends with _fixRotation.FreeUpdate. Static fields carry a chosen starting
 * spot (tree, star, home or a left/right facing) to the next Start, which applies it once and
 * resets it to BIRD. After about 15 seconds without input, NoInputRotation keeps replaying the
 * last direction at reduced speed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MyGame;
using XInput = XInputDotNetPure;

public class OujiStarRotator : MonoBehaviour
{
    /// <summary>
    /// Selects how Start places the planet; BIRD is the default that leaves the scene's
    /// orientation, and LEFT_RIGHT keeps the facing that SetRotaion stored.
    /// </summary>
    public enum OBJECT_TYPE
    {
        SOUND, STAR, HOME, TREE,BIRD,PRESENT,LEFT_RIGHT
    }
    [SerializeField]
    Transform _tranSphere;
    [SerializeField]
    public Transform _tran_character;
    [SerializeField]
    UICommon _uiCommon;

    [SerializeField]
    public Animator _animator_ouji;
    [SerializeField]
    private OujiStarCharacter _oujiStarCharacter;
    [SerializeField]
    private FixRotation _fixRotation;

    /// <summary>
    /// Live movement input in the range -1..1: Update writes it from the pad, NoInputRotation
    /// overwrites it during the auto walk, and LateUpdate turns it into sphere rotation.
    /// </summary>
    private float _leftRight,_upDown;
    /// <summary>
    /// Last non-zero direction, replayed by NoInputRotation once the player stops touching the pad;
    /// Start seeds it from the starting spot.
    /// </summary>
    private Vector2 _beforeInput;

    private PMod.Overworld.PModOverworld overworld = SingletonMonoBehaviour<PMod.Overworld.PModOverworld>.Instance;

    private MyGame.InputController _input;

    private Quaternion _initQuaternion;
    /// <summary>
    /// Sphere rotation captured at the start of each LateUpdate, before this frame's turn; GetQ
    /// restores it to search again from the same point.
    /// </summary>
    private Quaternion _beforeQuaternion;

    /// <summary>
    /// Degrees per second the sphere turns at full input; LateUpdate cuts it to 20% while _noInput
    /// is set. At 60 fps a full push turns about 2.9 degrees per frame.
    /// </summary>
    private float _speed=175f;

    public void SetAnimatorOuji(Animator anim)
    {
        _animator_ouji = anim;
    }

    /// <summary>
    /// Static so the home orientation recorded by SetObjectType(HOME) outlives this instance and
    /// can be restored by a later rotator's Start.
    /// </summary>
    private static Quaternion _homeOujiStarQuaternion;
    private static Quaternion _homeOujiQuaternion;

    /// <summary>
    /// Takes effect only if called before a rotator's Start resumes after its first yield; choosing
    /// HOME also snapshots the current sphere and character rotations for that restore.
    /// </summary>
    public void SetObjectType(OBJECT_TYPE objectType)
    {
        _selectedObjectType = objectType;
        
        if(_selectedObjectType == OBJECT_TYPE.HOME)
        {
           
            _homeOujiStarQuaternion = _tranSphere.rotation;
            _homeOujiQuaternion = _tran_character.rotation;
            
        }
    }

    public static void ResetObjectType()
    {
        _selectedObjectType = OBJECT_TYPE.BIRD;
    }

    /// <summary>
    /// Puts the home spot back to the same -73 degree X tilt that ResetRotation uses and turns the
    /// stored character rotation half a turn about Y; that turn is multiplied in, so each call
    /// flips it again.
    /// </summary>
    public static void ResetHomeQuaternion()
    {
        _homeOujiStarQuaternion = Quaternion.Euler(-73, 0, 0);
        _homeOujiQuaternion *= Quaternion.Euler(0, -180, 0);
    }

    /// <summary>
    /// Static, so one pending choice is shared by all rotators; Start and ResetRotation set it back
    /// to BIRD after use.
    /// </summary>
    private static OBJECT_TYPE _selectedObjectType=OBJECT_TYPE.BIRD;
    // Use this for initialization
    IEnumerator Start()
    {
        _input = SingletonMonoBehaviour<InputController>.Instance;
        
         _initQuaternion = _tranSphere.rotation;
        // Waiting one frame lets a SetObjectType or SetRotaion call made in the same frame the
        // object appears still be seen below.
        yield return null;
        // Every start except LEFT_RIGHT begins with the idle direction pointing down (y -1);
        // LEFT_RIGHT keeps the x value SetRotaion stored.
        if (_selectedObjectType != OBJECT_TYPE.LEFT_RIGHT)
        {
            _beforeInput.x = 0;
            _beforeInput.y = -1;
        }
        if (_selectedObjectType == OBJECT_TYPE.TREE)
        {
            _tranSphere.rotation = Quaternion.Euler(-25, -65, -20);
            _beforeInput.y = -1;
        }
        if (_selectedObjectType == OBJECT_TYPE.STAR)
        {
            _tranSphere.rotation = Quaternion.Euler(125, 0, -80);
            _beforeInput.y = -1;
        }
        if (_selectedObjectType == OBJECT_TYPE.HOME)
        {
            
            _tranSphere.rotation = _homeOujiStarQuaternion;
            _tran_character.rotation = _homeOujiQuaternion;
            
            
            // The idle direction comes from the restored character's local Y angle in 90-degree
            // sectors, chosen so Update's LookRotation would reproduce that facing: around 0 gives
            // y 1, around 90 gives x -1, around 180 gives y -1, around 270 gives x 1. Example:
            // eulerY 180 gives _beforeInput (0,-1).
            Vector3 angle = _tran_character.localEulerAngles;
            float eulerY = angle.y;
            _beforeInput.x = _beforeInput.y = 0;
            if (eulerY>=315||eulerY<=45)
            {
                //上
                _beforeInput.y = 1;
            }
            if (46 <= eulerY && eulerY <= 135)
            {
                //右
                _beforeInput.x = -1;
            }
            if(136 <= eulerY && eulerY <= 225)
            {
                //下
                _beforeInput.y = -1;
            }
            if(226 < eulerY && eulerY <= 314)
            {
                //左
                _beforeInput.x = 1;
            }
        }
        // Clears the one-shot choice so later rotators keep the scene's orientation unless told
        // otherwise.
        _selectedObjectType = OBJECT_TYPE.BIRD;
        //扇２人目の処理
        if (overworld.displayCousin)
        {
            // Swaps in the cousin when the overworld's displayCousin flag is set.
            overworld.ReplaceHomePlanetPrinceWithCousin();
        }
    }

    void OnEnable()
    {
        // Each enable switches the UI to this mode, shows the idle pose and starts a fresh idle
        // countdown; the id in NoInputRotation makes any older countdown quit.
        _uiCommon.OujiStarMode();
        _animator_ouji.Play("stop1");
        _animator_ouji.speed = 1;
        StartCoroutine(NoInputRotation());
    }


    // Update is called once per frame
    void Update()
    {
        // Skips input while the character is still initialising or timeScale is 0, leaving the
        // previous _leftRight/_upDown for LateUpdate.
        if (!_oujiStarCharacter.IsEndInit()||Time.timeScale==0)
            return;
        // Inputs are rebuilt from zero each frame; a press gives full 1 or -1, and a stick leaning
        // the same way replaces it with its own magnitude. Example: StickLeftRight pushed with
        // stick x 0.4 gives _leftRight 0.4. Left is checked after right and up after down, so
        // opposite presses end as left and up.
        _leftRight = _upDown = 0;
        Vector2 stick_vec = _input.Pad(0).GetAxis(InputStatus.StickMap.StickLeft);
        bool moving = false;

        if (_input.Pad(0).IsPush(InputStatus.KeyMap.StickLeftRight) || _input.Pad(0).IsPush(InputStatus.KeyMap.Right))
        {
            _leftRight = 1;
            if(stick_vec.x > 0)
            {
                _leftRight = stick_vec.x;
            }
            moving = true;
        }
        if (_input.Pad(0).IsPush(InputStatus.KeyMap.StickLeftLeft) || _input.Pad(0).IsPush(InputStatus.KeyMap.Left))
        {
            _leftRight = -1;
            if(stick_vec.x < 0)
            {
                _leftRight = stick_vec.x;
            }
            moving = true;
        }
        if (_input.Pad(0).IsPush(InputStatus.KeyMap.StickLeftDown) || _input.Pad(0).IsPush(InputStatus.KeyMap.Down))
        {
            _upDown = -1;
            if(stick_vec.y < 0)
            {
                _upDown = stick_vec.y;
            }
            moving = true;
        }
        if (_input.Pad(0).IsPush(InputStatus.KeyMap.StickLeftUp) || _input.Pad(0).IsPush(InputStatus.KeyMap.Up))
        {
            _upDown = 1;
            if(stick_vec.y > 0)
            {
                _upDown = stick_vec.y;
            }
            moving = true;
        }
        // Any press this frame replays walk, clears _noInput and records the direction for the
        // idle auto walk.
        if (moving)
        {
            _animator_ouji.Play("walk");
            _animator_ouji.speed = 1;
            _noInput = false;
            _beforeInput.x = _leftRight;
            _beforeInput.y = _upDown;
        }
        else
        {
            // Only on the first idle frame: plays stop1 and starts one new countdown, so standing
            // still does not stack coroutines.
            if (!_noInput)
            {
                _animator_ouji.Play("stop1");
                _animator_ouji.speed = 1;
                StartCoroutine(NoInputRotation());
                _noInput = true;
            }
        }

        if (_leftRight != 0 || _upDown != 0)
        {
            // Faces the character in the sphere's local frame, with up mapped to +Z and right to
            // -X. Example: up plus right (1,1) gives LookRotation((-1,0,1)), a 45-degree diagonal.
            // With both zero the last facing is kept.
            _tran_character.localRotation = Quaternion.LookRotation(Vector3.forward * _upDown + Vector3.left * _leftRight);
        }
    }

    public void StopWalk()
    {
        _animator_ouji.Play("stop1");
        _animator_ouji.speed = 1;
    }

    public void SetRotaion(bool right)
    {
        // Forces a left or right facing and makes LEFT_RIGHT the next Start's choice, so Start
        // keeps this x instead of resetting to facing down.
        _selectedObjectType = OBJECT_TYPE.LEFT_RIGHT;
        float N = -1;
        if (right)
            N = 1;
        _beforeInput.x = N;
        _beforeInput.y = 0;
        _tran_character.localRotation = Quaternion.LookRotation(Vector3.left * N);
    }

    public void ResetRotation()
    {
        // Restores the default -73 degree X tilt and clears any pending starting spot.
        _selectedObjectType = OBJECT_TYPE.BIRD;
        _tranSphere.rotation = Quaternion.Euler(-73,0,0);
    }

    private float movePos;

    void LateUpdate()
    {
        // Runs after Update and the idle coroutine have set this frame's inputs. Each turn is
        // applied on the left, in world space: up/down about world X, left/right about world Y, by
        // input times speed times deltaTime degrees.
        _beforeQuaternion = _tranSphere.rotation;
        
        float speed = _speed;

        if (_noInput)
        {
            speed = _speed * 0.2f;
        }

        movePos = speed * Time.deltaTime;
        float upDown = _upDown;
        float leftRight = _leftRight;
        Transform player = _oujiStarCharacter.transform;

        if (upDown != 0 || leftRight != 0)
        {
            // Before the normal turn, a capsule of radius 0.05 is cast from 0.1 above and 0.1
            // behind the character, 0.13 forward, to find an obstacle ahead.
            Vector3 playerPosition = player.position + (player.up * 0.1f);
            float playerAreaWidthX = 0.1f;
            float playerAreaWidthY = 0.03f;
            playerPosition -= player.forward * playerAreaWidthX;
            RaycastHit slopHit;
            if (Physics.CapsuleCast(playerPosition, playerPosition, 0.05f, player.forward, out slopHit, playerAreaWidthX + playerAreaWidthY))
            {
                // s measures how squarely the hit surface faces the walk direction (0 side-on, 1
                // head-on); the sphere first slides about the hit normal by movePos*s degrees,
                // with the normal flipped when the character is left of the hit object's centre.
                float s = Mathf.Abs(Vector3.Dot(slopHit.normal, player.forward));
                // p scales the normal input down as the hit gets more head-on, clamped to 0..1: s
                // 0.2 gives p about 0.694, and any s of 0.894 or more gives 0, leaving only the
                // slide.
                float p = Mathf.Clamp(0.8940602f - s, 0, 1);
                Vector3 rotateN = slopHit.normal;
                if (Vector3.Dot(player.position - slopHit.transform.position, player.right) < 0)
                {
                    rotateN *= -1;
                }
                Quaternion q = Quaternion.AngleAxis(movePos * s, rotateN);
                _tranSphere.rotation = q * _tranSphere.rotation;

                upDown *= p;
                leftRight *= p;
            }
        }

        if (upDown != 0)
        {
            Quaternion q = Quaternion.AngleAxis(upDown * movePos, new Vector3(1, 0, 0));
            _tranSphere.rotation = q * _tranSphere.rotation;
        }
        if (leftRight != 0)
        {
            Quaternion q = Quaternion.AngleAxis(leftRight * movePos, new Vector3(0, 1, 0));
            _tranSphere.rotation = q * _tranSphere.rotation;
        }

        // Called last, after every sphere turn of the frame.
        _fixRotation.FreeUpdate();
    }

    public void CollisionStay(Collision collision)
    {
    }
    public void TriggerStay(SphereCollider collider)
    {
        Debug.Log(Vector3.Distance(collider.center, _animator_ouji.transform.localPosition));
    }

    class Temp
    {
        public Quaternion q;
        public int count;
    }

    /// <summary>
    /// Restores the sphere to this frame's starting rotation, then nudges it along the input
    /// direction rotated by euler, up to 70 steps, stopping once a 0.2-radius overlap at the
    /// character finds exactly one collider whose tag does not start with OujiStarObject. count
    /// reports the steps taken, 70 when never met; the sphere stays at the returned rotation.
    /// </summary>
    Quaternion GetQ(Vector3 euler,ref int count)
    {
        _tranSphere.rotation = _beforeQuaternion;
        Vector3 inNV = Quaternion.Euler(euler) * (new Vector3(_upDown, 0, _leftRight));
        count = 0;
        while (count < 70)
        {
            SetQuaternion(inNV.x, inNV.z);
            Collider[] cols = Physics.OverlapSphere(_tran_character.position, 0.2f);
            int num = 0;
            foreach (Collider col in cols)
            {
                if (!col.tag.StartsWith("OujiStarObject"))
                {
                    num++;
                }
            }
            if (num == 1)
            {
                break;
            }
            ++count;
        }

        return _tranSphere.rotation;
    }

    void SetQuaternion(float leftRight, float upDown)
    {
        // One step turns at a third of _speed per second, upDown about world X, then leftRight
        // about world Z; at 60 fps a full input turns about 0.97 degrees.
        float rotateY = (_speed / 3);
        Quaternion q = Quaternion.AngleAxis(upDown * rotateY * Time.deltaTime, new Vector3(1, 0, 0));
        Quaternion beforeQ = _tranSphere.rotation;
        _tranSphere.rotation = q * beforeQ;
        q = Quaternion.AngleAxis(leftRight * rotateY * Time.deltaTime, new Vector3(0, 0, 1));
        beforeQ = _tranSphere.rotation;
        _tranSphere.rotation = q * beforeQ;
    }


    /// <summary>
    /// Starts true so the first OnEnable countdown can run; _noInputId counts started countdowns so
    /// only the newest one continues.
    /// </summary>
    private bool _noInput = true;
    private int _noInputId;
    /// <summary>
    /// Checks once a second for 15 seconds and quits as soon as input returns or a newer countdown
    /// has started. Then it enters auto mode and plays walk at 0.2 animation speed until input
    /// returns or timeScale drops to 0.
    /// </summary>
    private IEnumerator NoInputRotation()
    {
        _autoMode = false;
        int id = ++_noInputId;
        for (int i = 0; i < 15; ++i)
        {
            yield return new WaitForSeconds(1f);

            if (_noInput == false || id != _noInputId)
            {
                yield break;
            }
        }

        _autoMode = true;

        _animator_ouji.Play("walk");
        _animator_ouji.speed = 0.2f;
        while (_noInput)
        {
            yield return null;
            if (Time.timeScale == 0)
            {
                _autoMode = false;
                yield break;
            }
            if (_noInput == false)
            {
                _autoMode = false;
                yield break;
            }
            // Resumes after Update has zeroed the inputs and before LateUpdate reads them, so the
            // last direction is replayed at the 20% idle speed.
            _leftRight = _beforeInput.x;
            _upDown = _beforeInput.y;
        }
        _autoMode = false;
    }

    private bool _autoMode;
    /// <summary>
    /// True only during the auto walk phase of NoInputRotation.
    /// </summary>
    public bool IsAutoMove()
    {
        return _autoMode;
    }
}
