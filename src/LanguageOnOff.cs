using UnityEngine;

public class LanguageOnOff : MonoBehaviour {
	public bool Japanese = true;
	public bool English = false;

	void Start () {
		// The object stays active when Japanese is the chosen language and this item is marked
		// Japanese, or when another language is chosen and this item is marked English.
		bool flag = false;
		if (SingletonMonoBehaviour<GlobalWork>.Instance.language == DefineEnum.LANGUAGE.JAPANESE && Japanese)
		{
			flag = true;
		}
		if (SingletonMonoBehaviour<GlobalWork>.Instance.language != DefineEnum.LANGUAGE.JAPANESE && English)
		{
			flag = true;
		}
		gameObject.SetActive(flag);
	}
	
	void Update () {
		
	}
}
