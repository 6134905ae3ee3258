/*
 * Each frame, tints the button white when the PlayerPrefs entry named by tag reads "Buy",
 * otherwise grey.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class carButton : MonoBehaviour
{
    public Button btn;
    public string tag;
    void Start()
    {
    }

    void Update()
    {
        if (PlayerPrefs.GetString(tag, "NotBuy").Equals("Buy"))
            btn.image.color = Color.white;
        else
            btn.image.color = Color.grey;
    }
}
