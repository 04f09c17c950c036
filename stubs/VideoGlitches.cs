// Stand-in for the Asset Store package VideoGlitches: its image effects only hold the values the
// scripts set, since nothing is rendered here. Not the package's code.
using UnityEngine;

namespace VideoGlitches
{
    public class VideoGlitchShift : MonoBehaviour
    {
        public float amplitude;
    }

    public class VideoGlitchSpectrumOffset : MonoBehaviour
    {
        public float strength;
    }
}
