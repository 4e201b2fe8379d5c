/*
 * Subclass of PromoPlugin.OpenPublishserAccount, hidden from the component menu, with no members
 * of its own.
 */
using UnityEngine;

namespace PromoPlugin.Linker
{
    [AddComponentMenu("")]
    public class OpenPublishserAccount : PromoPlugin.OpenPublishserAccount
    {
    }
}
