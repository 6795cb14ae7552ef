/*
 * Makes a CanvasGroup pulse: alpha falls at speed units per second until at or below _minAlpha,
 * then rises until past 1, repeating while the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIAlphaChanger : MonoBehaviour {
		
	[SerializeField]
	private CanvasGroup _canvasGruop;
	
	[SerializeField]
	private float _minAlpha = 0.4f;
	
	[SerializeField]
	private float speed = 1f;

	// Use this for initialization
	void Start () {

		StartCoroutine(ChangeAlpha());
	}
	
	void OnEnable(){
		
		StartCoroutine(ChangeAlpha());
	}
	
	void OnDisable(){
		
		StopAllCoroutines();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	
	private IEnumerator ChangeAlpha(){
		
		float nowAl;
		while(true){
			
			// Each leg restarts from the group's stored alpha; with speed 1, going from 1 down to
			// 0.4 takes about 0.6 seconds.
			nowAl = _canvasGruop.alpha;
			while(nowAl > _minAlpha){
				
				yield return null;
				nowAl -= speed*Time.deltaTime;
				_canvasGruop.alpha = nowAl;
			}
			
			nowAl = _canvasGruop.alpha;
			while(nowAl <= 1f){
				
				yield return null;
				nowAl += speed*Time.deltaTime;
				_canvasGruop.alpha = nowAl;
			}
		}
	}
}
