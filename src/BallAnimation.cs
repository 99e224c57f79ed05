/*
 * Animates the ball's skin. For any skin number above 0 it cycles four sprites, loaded by color
 * and game mode, every 0.1 seconds; skin 0 leaves the SpriteRenderer's sprite untouched.
 * Ball.SetColor calls SetColor, which re-reads the current skin before reloading the sprites.
 */
using UnityEngine;

public class BallAnimation : MonoBehaviour {

    const float interval = 0.1f; //图片切换间隔

    SpriteRenderer sr;
    Segment segScript;
    float timer;
    int frameNO;
    int skinNO; //皮肤编号
    Sprite[] sprites;

    void Awake()
    {
        sr = gameObject.GetComponent<SpriteRenderer>();
        sprites = new Sprite[4];
        segScript = gameObject.GetComponent<Segment>();
    }

    void Start()
    {
        skinNO = PlayerPrefs.GetInt("CurSkin");
        SetColor(segScript.color);
    }

    void Update()
    {
        if (skinNO > 0)
        {
            timer += Time.deltaTime;
            if (timer >= interval)
            {
                timer = 0;
                // Frames wrap 0, 1, 2, 3, 0 and then repeat.
                frameNO = (frameNO + 1) % sprites.Length;
                sr.sprite = sprites[frameNO];
            }
        }
    }

    public void SetColor(int value)
    {
        skinNO = PlayerPrefs.GetInt("CurSkin");
        if (skinNO > 0)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                if (Global.isSingle)
                    sprites[i] = Resources.Load("singleSkins/qiu" + skinNO + "_" + value + "_" + (i + 1), typeof(Sprite)) as Sprite;
                else
                    sprites[i] = Resources.Load("skins/skin" + skinNO + "_" + value + "_" + (i + 1), typeof(Sprite)) as Sprite;
            }
            sr.sprite = sprites[frameNO];
        }
    }
}
