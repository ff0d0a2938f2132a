/*
 * A dialog component whose Start does nothing.
 */
using UnityEngine;

public class PaymentDlg : BaseGame {

	// Use this for initialization
	void Start () {
	
	}
}
