/*
 * A single blade that forwards layer 10 trigger hits to its Grass, flagged as coming from a blade.
 */
using UnityEngine;

//小草    
public class SmallGrass : MonoBehaviour
{
    [SerializeField] private Grass grass;
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer.Equals(10))
        {
            grass.Grass_Out(this, true);
        };
    }
}
