/*
 * Single-button alert box page that uses the base behaviour unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class AuthenTicationDialogAlertBoxOneBtn : AuthenTicationDialogAlertBoxBase {

 
}
