using UnityEngine;

namespace ZalvaTor.Gui.Components
{
    /// <summary>
    /// A bar of segments (e.g. stars) of which the first Segments are lit.
    /// </summary>
    public class SegmentedBar : MonoBehaviour
    {
        /// <summary>
        /// The lit look of each segment, in order.
        /// </summary>
        public GameObject[] SegmentLights;

        private int segments;

        public int Segments
        {
            get { return segments; }
            set
            {
                segments = value;
                for (int i = 0; i < SegmentLights.Length; i++)
                    SegmentLights[i].SetActive(i < value);
            }
        }
    }
}
