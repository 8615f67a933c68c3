/*
 * ViewScript subclass that only adds a reference to a decline button object.
 */
using UnityEngine;
using UnityEngine.UI;

public class GDPRView : ViewScript {

    public GameObject declineButton;

}
