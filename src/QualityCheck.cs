/*
 * Keeps one persistent instance that watches window minimisation. Its coroutine waits until
 * GlobalWork has a title bar name and retries QualitySetting.HandleInit with it each frame until
 * that succeeds. From then on, every frame, it refreshes the settings when the window returns from
 * minimised while in full screen.
 */
using UnityEngine;
using System.Collections;


public class QualityCheck : SingletonMonoBehaviour<QualityCheck> {
    private void Awake() {
        // Later copies destroy themselves, while the first one survives scene loads.
        if(this != SingletonMonoBehaviour<QualityCheck>.Instance) {
            Destroy(gameObject);
        } else {
            DontDestroyOnLoad(gameObject);
        }
    }

    private void Start() {
        StartCoroutine(IUpdate());
    }

    private IEnumerator IUpdate() {
        while(string.IsNullOrEmpty(SingletonMonoBehaviour<GlobalWork>.Instance.titleBarName)) {
            yield return null;
        }
        while(!QualitySetting.HandleInit(SingletonMonoBehaviour<GlobalWork>.Instance.titleBarName)) {
            yield return null;
        }

        bool noMin = true;
        while(true) {
            if(QualitySetting.IsMinimize()) {
                // noMin stays false for as long as the window is minimised, so the refresh fires
                // once on restore.
                noMin = false;
            }
            if(!noMin && !QualitySetting.IsMinimize()) {
                if(QualitySetting.Instance.IsFullScreen) {
                    QualitySetting.Instance.Refresh();
                }
                noMin = true;
            }

            yield return null;
        }
    }
}
