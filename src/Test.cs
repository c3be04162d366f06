using UnityEngine;

/// <summary>
/// An empty MonoBehaviour that does nothing when attached.
/// </summary>
public class Test : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
