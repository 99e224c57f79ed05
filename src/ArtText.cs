/*
 * Lays out a string as a row of sprite images. Each character of the text is looked up in
 * artChars, and for each match a copy of the "artChar" resource prefab takes that sprite at its
 * native size and is placed under this transform. Setting text rebuilds the row only when the
 * value differs, and Start builds it from the serialized value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ArtCharacter
{
    public Sprite sprite;
    public string character;
}

public class ArtText : MonoBehaviour 
{
    public string mText;
    public ArtTextAlign align;
    public float gapX;
    public ArtCharacter[] artChars;

    public string text
    {
        get { return mText; }
        set
        {
            if (value != mText)
            {
                SetText(value);
            }
        }
    }

    private void Start () 
    {
        SetText(mText);
    }

    private void SetText(string value)
    {
        mText = value;

        // All existing children are destroyed first, so the row never keeps characters from an
        // earlier text.
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }

        for (int i = 0; i < mText.Length; i++)
        {
            string chr = mText.Substring(i, 1);
            for (int j = 0; j < artChars.Length; j++)
            {
                if (chr == artChars[j].character)
                {
                    GameObject goChr = Instantiate(Resources.Load("artChar")) as GameObject;
                    goChr.GetComponent<Image>().sprite = artChars[j].sprite;
                    goChr.GetComponent<Image>().SetNativeSize();

                    var size = goChr.GetComponent<RectTransform>().rect.width;
                    // Full row width, taking every character to be as wide as this one. For
                    // example, 3 characters 20 wide with gapX 4 give 3*24-4 = 68. Characters with
                    // no match in artChars still count toward the width and leave an empty slot.
                    var fullSize = mText.Length * (size + gapX) - gapX;

                    if (align == ArtTextAlign.Center)
                    {
                        // Center shifts each character left by half the row. With the numbers
                        // above, character 0 lands at 10+0-34 = -24.
                        goChr.transform.localPosition = new Vector3((i + 0.5f) * size + i * gapX - fullSize * 0.5f, 0);
                    }
                    else if (align == ArtTextAlign.Left)
                    {
                        goChr.transform.localPosition = new Vector3((i + 0.5f) * size + i * gapX - fullSize * 0.0f, 0);
                    }
                    else if (align == ArtTextAlign.Right)
                    {
                        goChr.transform.localPosition = new Vector3((i + 0.5f) * size + i * gapX - fullSize * 1.0f, 0);
                    }

                    goChr.transform.SetParent(transform, false);
                    // The first match wins, so a duplicated character in artChars uses its
                    // earliest sprite.
                    break;
                }
            }
        }
    }
}
