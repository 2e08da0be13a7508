/*
 * Rescales the x positions of the listed objects to the screen's aspect ratio, working from
 * positions captured once in Awake; pressing U repeats the resize.
 */
using UnityEngine;

public class Resizer : MonoBehaviour {

	public GameObject[] btn;

	Vector3[] vbtn;
	


	float cw;
	float ch;
	float ck;
	
	public float designWidth = 4f;
	public float designHeight = 3f;
	float k = 1f;
	
	public void ResizeGUI () {
		k = designWidth / designHeight;
		cw = Screen.width;
		ch = Screen.height;
		ck = cw/ch;
		for(int i = 0; i < btn.Length; i++){
			
			// Starts from the stored original, so repeated resizes don't compound. For example, a
			// 1920x1080 screen with a 4:3 design multiplies x by 1.778/1.333 = 1.333.
			btn[i].transform.position = new Vector3 (vbtn[i].x*ck/k, vbtn[i].y, vbtn[i].z);
			
			
		}
		
	}
	
	void Awake () {
		vbtn = new Vector3[btn.Length];
		for(int i = 0; i < btn.Length; i++){
			vbtn[i] = btn[i].transform.position;
		}
		ResizeGUI ();
	}

	void Update () {
		if (Input.GetKeyDown (KeyCode.U)) {
			ResizeGUI ();
			
			
		}
	}
}
