/*
 * At startup, waits for the end of the frame, then spawns the "LoadingDefault" loader aimed at
 * "SceneHome".
 */
using UnityEngine;
using System.Collections;

public class SceneLaunchManager : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(StartGame());
    }

    // Update is called once per frame
    void Update()
    {
    }

    IEnumerator StartGame()
    {
        yield return new WaitForEndOfFrame();
        Loading loading = Instantiate(Resources.Load<Loading>("LoadingDefault"));
        loading._nextSceneName = "SceneHome";
    }
}
