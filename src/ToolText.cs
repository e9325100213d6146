using UnityEngine;

/// <summary>
/// Remembers its local position and starts hidden; MoveIn does nothing while isActive is set.
/// </summary>
public class ToolText : MonoBehaviour 
{
	bool isActive = false;

    Vector2 ActivePos;
    Transform m_transform;
	// Use this for initialization
	void Start ()
    {
        m_transform = transform;
        ActivePos = m_transform.localPosition;

        gameObject.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void MoveIn ()
	{
		if(isActive) return;

	}

}
