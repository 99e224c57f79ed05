using UnityEngine;

/// <summary>
/// The difficulty choice: each button starts an arena round of its difficulty, whose result counts
/// only that round.
/// </summary>
public class Diff : MonoBehaviour
{
    public void OnDiff(int diffNO)
    {
        UIMgr.Instance.PlayButtonSound();
        Global.diffNO = diffNO;
        Global.isSingle = false;
        Global.isGuide = false;
        Global.playerHighestLife = 0;
        System.Array.Clear(Global.endCount, 0, Global.endCount.Length);
        SceneMgr.Instance.LoadScene(Global.sceneArena, 0.2f);
    }
}
