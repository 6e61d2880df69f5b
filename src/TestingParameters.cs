using UnityEngine;

/// <summary>
/// Scene object GameManager references for testing settings. No script reads any setting from it
/// yet, so it holds none.
/// </summary>
public class TestingParameters : MonoBehaviour
{
}
