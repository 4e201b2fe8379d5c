/*
 * Plain class with no base type, carrying an empty component-menu attribute and the LinkerWarning
 * field lm.
 */
using UnityEngine;

namespace OBTAVEL.Linker
{
    [AddComponentMenu("")]
    public class ImageFromBundle
    {
        public LinkerWarning lm;
    }
}
