/*
 * Holds references to the UI parts of one skin button for other code to fill in.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallSkinButton : MonoBehaviour 
{
    public Button button;
    public Image background;
    public Text nameText;
    public Text priceText;
    public Text unlockedText;
    public GameObject price;
    public Transform sphereContainer;
}
