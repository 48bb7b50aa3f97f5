using UnityEngine;
using MyCore;

/// <summary>
/// Empty MonoBehaviour with no behaviour.
/// </summary>
public class Test : MonoBehaviour {
    
    void Awake()
    {

        
    }

    // Update is called once per frame
    void Update () {
		
	}
}
