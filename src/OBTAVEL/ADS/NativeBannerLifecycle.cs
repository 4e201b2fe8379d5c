/*
 * Concrete native banner lifecycle that adds no behavior to NativeBannerAdLifecycle.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using OBTAVEL.ADS.Core;

namespace OBTAVEL.ADS
{
	public class NativeBannerLifecycle : NativeBannerAdLifecycle
	{
		public NativeBannerLifecycle()
		{
		}
	}
}
