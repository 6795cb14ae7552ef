/*
 * Four image-effect enums: bloom screen blend mode, HDR bloom mode, lens flare style and tweak
 * mode.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;

namespace UnityStandardAssets.ImageEffects
{
    public enum BloomScreenBlendMode
    {
        Screen,
        Add
    }
}
namespace UnityStandardAssets.ImageEffects
{
    public enum HDRBloomMode
    {
        /// <summary>
        /// Auto is the first member, so a default HDRBloomMode is Auto.
        /// </summary>
        Auto,
        On,
        Off
    }
}
namespace UnityStandardAssets.ImageEffects
{
    public enum LensflareStyle34
    {
        Ghosting,
        Anamorphic,
        Combined
    }
}
namespace UnityStandardAssets.ImageEffects
{
    public enum TweakMode34
    {
        Basic,
        Complex
    }
}
