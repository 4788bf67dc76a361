using System.Collections;
using UnityEngine;

namespace RenviRel.Tools
{
    public static class TextMeshTools
    {
        /// <summary>
        /// Counts the number shown in the text up or down to target over duration.
        /// </summary>
        public static IEnumerator RollCounter(TextMesh text, int target, float duration)
        {
            int start = int.Parse(text.text);
            for (float time = 0f; time < duration; time += Time.deltaTime)
            {
                text.text = ((int)Mathf.Lerp(start, target, time / duration)).ToString();
                yield return null;
            }
            text.text = target.ToString();
        }
    }
}
