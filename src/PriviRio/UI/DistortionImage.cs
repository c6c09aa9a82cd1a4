using UnityEngine;
using UnityEngine.UI;

namespace PriviRio.UI
{
    /// <summary>
    /// An Image with the noise sprite a distortion material samples.
    /// </summary>
    public class DistortionImage : Image
    {
        public Sprite noiseSprite;
    }
}
