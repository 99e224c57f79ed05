/*
 * Loads scenes, optionally after a delay, through one object found by the name "sceneMgr" or
 * created from the resource of that name. Instance repeats this lookup on every access, and the
 * delayed load runs as a coroutine on the object found.
 */
using System.Collections;
using UnityEngine;

public class SceneMgr : MonoBehaviour 
{
    public static SceneMgr Instance
    {
        get
        {
            GameObject go = GameObject.Find("sceneMgr");
            if (go == null)
            {
                go = Instantiate(Resources.Load("sceneMgr")) as GameObject;
                go.name = "sceneMgr";
            }
            return go.GetComponent<SceneMgr>();
        }
    }

    public void LoadScene(string sceneName, float delayTime = 0.2f)
    {
        // A delay of zero or less loads the scene at once.
        if (delayTime > 0)
        {
            StartCoroutine(_LoadScene(sceneName, delayTime));
        }
        else
        {
            Application.LoadLevel(sceneName);
        }
        
    }

    private IEnumerator _LoadScene(string sceneName, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        Application.LoadLevel(sceneName);
    }
}
