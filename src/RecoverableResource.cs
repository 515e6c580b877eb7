/*
 * Hides a child resource after it is collected and shows it again once timer seconds have passed.
 * The hide time is kept in saved data so the countdown survives leaving the scene. On enable it
 * loads the saved start time under a key built from the scene, name and position, and decides
 * whether the resource should already be back. A coroutine then checks every one to five seconds,
 * saving the start time while the resource is hidden and showing it again when the time is up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RecoverableResource : MonoBehaviour
{
    System.DateTime timerStart;
    System.DateTime now;
    public Transform resource;
    public float timer = 1.5f;
    bool isActive = true;
    public ScenesManager scenesManager;
    string nameSave;
    bool timerSet = false;
    public double timeTeResp;


    private void OnEnable()
    {
        // The key joins scene, name and position, each part set off by "_".
        nameSave = $"{gameObject.scene.name}" + "_" + name + "_" + $"{transform.position.x}" + "_" + $"{transform.position.y}" + "_" + $"{transform.position.z}";
        this.timerStart = new SaveLoadResource().LoadResourceTimer(nameSave, System.TimeSpan.FromSeconds(timer));
        now = System.DateTime.Now;
        // With a timer of 1.5, a start 2 s ago passes because 2 is at least 1.5, so the resource
        // shows and its save is deleted. A start 1 s ago leaves the resource hidden and keeps the
        // loaded start time.
        if (now - timerStart >= System.TimeSpan.FromSeconds(timer))
        {
            resource.gameObject.SetActive(true);
            PlayerPrefs.DeleteKey(nameSave);
        }
        else
        {
            resource.gameObject.SetActive(false);
            // timerSet stops Check from replacing the loaded start time with the current time.
            timerSet = true;
        }

        if (resource.gameObject.activeInHierarchy == false)
        {
            isActive = false;
        }

        StartCoroutine(Check());
    }

    IEnumerator Check()
    {
        while (gameObject.activeInHierarchy)
        {
            if (resource.gameObject.activeInHierarchy == false)
            {
                isActive = false;
                // The start time is taken only once per hiding, at the first check that finds the
                // resource hidden.
                if (!timerSet)
                {
                    timerStart = System.DateTime.Now;
                    timerSet = true;
                }
                // The start time is saved again on every check while the resource is hidden, not
                // only on the first one.
                new SaveLoadResource().SaveResourceTimer(nameSave, timerStart);
            }
            if (!isActive)
            {
                now = System.DateTime.Now;
                timeTeResp = (now - timerStart).TotalSeconds;
                if (now - timerStart > System.TimeSpan.FromSeconds(timer))
                {
                    isActive = true;
                    timerStart = System.DateTime.Now;
                    if (resource != null)
                    {
                        resource.gameObject.SetActive(true);
                        timerSet = false;
                        PlayerPrefs.DeleteKey(nameSave);
                    }
                    
                }
            }
            // Because checks are spaced by a random 1 to 5 s, a resource can reappear up to about
            // 5 s after its timer runs out.
            yield return new WaitForSeconds(Random.Range(1f, 5f));
        }
    }
}
