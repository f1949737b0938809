using UnityEngine;

//Contols the select overs screen
public class OverSelectionUIHandler : MonoBehaviour 
{
    /// <summary>
    /// Empty lifecycle methods that have no behaviour.
    /// </summary>
    void Start()
    {
    
    }
	
	void Update()
	{
	
	}

}
