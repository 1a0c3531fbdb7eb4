using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds pedestrian references; Gen currently does nothing with its argument.
/// </summary>
public class LoungeMgr : MonoBehaviour
{
    public List<pedestrianAI> obj;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Gen(int _num)
    {
    }
}
