using UnityEngine;

/// <summary>
/// Carries no behaviour.
/// </summary>
public class ProfileCards : MonoBehaviour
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
