/*
 * Stores an integer passed in through a write-only text property, next to serialized sprite list
 * and image references.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextScore : MonoBehaviour
{
    [SerializeField]
    List<Sprite> sprites;
    [SerializeField]
    Image image;

    private void Awake()
    {
        for (int i = 0; i < 9; i++)
        {
   
        }
    }
    int _content = 0;

    public int text
    {
        set
        {
            _content = value;
        }
    }

    void AddImage()
    {

    }
}
