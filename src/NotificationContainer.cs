/*
 * Groups inspector-assigned references to a background image, an icon image and a message text for
 * other scripts to fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationContainer : MonoBehaviour
{
    public Image backImage;
    public Image iconImage;
    public Text messageText;

}
