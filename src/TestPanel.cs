using UnityEngine;
using MyCore;

/// <summary>
/// Button that only writes a debug log when clicked.
/// </summary>
public class TestPanel : UguiExtend
{
    void Start () {
        MyButton.OnClick.AddListener(() => { Debug.Log("嘤嘤嘤"); });
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
