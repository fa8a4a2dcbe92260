/*
 * Registers itself as the static self in Awake and Start and hides its mesh at start, so it marks
 * a position without being drawn.
 */
using UnityEngine;

public class StartPoint : MonoBehaviour
{
    public static StartPoint self = null;

    void Awake()
    {
        self = this;
    }

    void Start()
    {
        self = this;
        GetComponent<MeshRenderer>().enabled = false;
    }

    void Update()
    {
    }
}
