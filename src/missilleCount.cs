using UnityEngine;
using UnityEngine.UI;

// Missiles left; carController sets and spends count.
public class missilleCount : MonoBehaviour
{
    public Text missileText;
    public int count;

    void Update()
    {
        missileText.text = "Missiles: " + count;
    }
}
