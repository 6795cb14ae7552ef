/*
 * Copies one component's state onto another of the same runtime type by reflection, setting each
 * writable property and then each field.
 */
using System.Reflection;
using UnityEngine;

namespace PModExtensions
{
    /// <summary>
    /// Unityのコンポーネントに関連するExtensionメソッド
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Componentの各パラメータをコピーする。
        /// </summary>
        /// <typeparam name="T">コピーするコンポーネントの型</typeparam>
        /// <param name="comp">コピー先</param>
        /// <param name="other">コピー元</param>
        /// <returns>comp</returns>
        public static T GetCopyOf<T>(this Component comp, T other) where T : Component
        {
            var type = comp.GetType();
            // Runtime types must match exactly, e.g. a BoxCollider copied onto a SphereCollider
            // returns null.
            if (type != other.GetType()) { return null; }

            // DeclaredOnly limits the copy to members declared by the runtime type itself;
            // inherited members are not copied.
            var flags =
                BindingFlags.DeclaredOnly |
                BindingFlags.Instance |
                BindingFlags.Public |
                BindingFlags.NonPublic
                ;

            var properties = type.GetProperties(flags);
            foreach (var property in properties)
            {
                if (property.CanWrite)
                {
                    try
                    {
                        // Each property failure is swallowed so the remaining properties still
                        // copy.
                        property.SetValue(comp, property.GetValue(other, null), null);
                    }
                    catch { } // SealedやLight周辺はプロパティの型にSetできず強制でExceptionを吐くので
                }
            }

            var fields = type.GetFields(flags);
            foreach (var field in fields)
            {
                // Fields are set without a try, so an exception here leaves the component partly
                // copied.
                field.SetValue(comp, field.GetValue(other));
            }

            return comp as T;
        }
    }
}
