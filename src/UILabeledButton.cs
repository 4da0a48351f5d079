/*
 * Gives a button a reference to its label; it has no behaviour.
 */
using UnityEngine;

public class UILabeledButton : MonoBehaviour {
  public UILabel label;
}
