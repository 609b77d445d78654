/*
 * Component that only exposes four public UI Image references.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboText : MonoBehaviour
{
    public Image comboImage, xImage, firstDigit, secondDigit;
}
