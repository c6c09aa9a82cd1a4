/*
 * UI button whose IsIn property swaps the displayed sprite between two states, on a given Image or
 * by default on its own.
 */
using UnityEngine;
using UnityEngine.UI;
using PriviRio.UI;

public class TwoStatesButton : UIButton
{
    [SerializeField] private Sprite sprite_down;
    [SerializeField] private Sprite sprite_up;
    [SerializeField] private Image sprite_image;
    private Image _image;

    private Image imageSprite
    {
        get
        {
            // Resolved once and cached; sprite_image takes priority over this object's Image.
            if (null == _image)
            {
                if (null == sprite_image)
                {
                    _image = GetComponent<Image>();
                }
                else
                {
                    _image = sprite_image;
                }

            }
            return _image;
        }
    }

    private bool _isIn;
    public bool IsIn
    {
        get { return _isIn; }
        set {
            _isIn = value;
            // overrideSprite shows over the Image's own sprite without replacing it; true shows
            // sprite_up.
            imageSprite.overrideSprite = _isIn ? sprite_up : sprite_down;
        }
    }

    
}
