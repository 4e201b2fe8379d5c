/*
 * Subclass of OBTAVEL.EndlessRotation, hidden from the component menu, that adds the LinkerWarning
 * field lm.
 */
using UnityEngine;

namespace OBTAVEL.Linker
{
	[AddComponentMenu("")]
	public class EndlessRotation : OBTAVEL.EndlessRotation
    {
        public LinkerWarning lm;
    }
}
