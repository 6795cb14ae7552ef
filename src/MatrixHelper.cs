/*
 * Static helpers split a Matrix4x4 into translation, rotation and scale. SetTransformFromMatrix
 * applies these to a Transform in that order, stopping at the first part that holds a NaN.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

public class MatrixHelper : MonoBehaviour {

    public static Vector3 ExtractTranslationFromMatrix(Matrix4x4 matrix)
    {
        Vector3 translate;
        // Translation is read from the bottom row, m30 to m32.
        translate.x = matrix.m30;
        translate.y = matrix.m31;
        translate.z = matrix.m32;
        matrix.m30 = 0;
        matrix.m31 = 0;
        matrix.m32 = 0;
        return translate;
    }

    public static Quaternion ExtractRotationFromMatrix(Matrix4x4 matrix)
    {
        Vector3 forward;
        forward.x = matrix.m20;
        forward.y = matrix.m21;
        forward.z = matrix.m22;

        Vector3 upwards;
        upwards.x = matrix.m10;
        upwards.y = matrix.m11;
        upwards.z = matrix.m12;

        // LookRotation needs non-zero vectors, so a zero second or third row yields the identity
        // rotation.
        return forward.sqrMagnitude == 0 || upwards.sqrMagnitude == 0 ? Quaternion.identity : Quaternion.LookRotation(forward, upwards);
    }

    public static Vector3 ExtractScaleFromMatrix(Matrix4x4 matrix)
    {
        // Each scale axis is the length of one row; a row (3, 4, 0) gives 5.
        Vector3 scale = new Vector3(
            (float)Math.Sqrt(matrix.m00 * matrix.m00 + matrix.m01 * matrix.m01 + matrix.m02 * matrix.m02),
            (float)Math.Sqrt(matrix.m10 * matrix.m10 + matrix.m11 * matrix.m11 + matrix.m12 * matrix.m12),
            (float)Math.Sqrt(matrix.m20 * matrix.m20 + matrix.m21 * matrix.m21 + matrix.m22 * matrix.m22)
            );
        return scale;
    }

    public static void SetTransformFromMatrix(ref Transform transform, ref Matrix4x4 matrix)
    {
        // nanが入っていたら、変更しない
        if (float.IsNaN(matrix.m30) || float.IsNaN(matrix.m31) || float.IsNaN(matrix.m32)) { return; }
        transform.position = MatrixHelper.ExtractTranslationFromMatrix(matrix);

        // nanが入っていたら、変更しない
        if (float.IsNaN(matrix.m20) || float.IsNaN(matrix.m21) || float.IsNaN(matrix.m22)
            || float.IsNaN(matrix.m10) || float.IsNaN(matrix.m11) || float.IsNaN(matrix.m12)) { return; }
        transform.rotation = MatrixHelper.ExtractRotationFromMatrix(matrix);

        // Rows 1 and 2 were already checked above, so only row 0 remains to check here.
        if (float.IsNaN(matrix.m00) == false && float.IsNaN(matrix.m01) == false && float.IsNaN(matrix.m02) == false)
        {
            Vector3 scale = MatrixHelper.ExtractScaleFromMatrix(matrix);
            // 0除算を防ぐ
            if (scale.x != 0 && scale.y != 0 && scale.z != 0)
            {
                transform.localScale = scale;
            }
        }
    }

}
