/**
 * Everything needed to describe the simulation geometry of a portion of the level.
 */

using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PMod.Simulation
{
    /// <summary>
    /// Axis-aligned box given by its min and max corners, turned into vertex pairs that trace its
    /// edges.
    /// </summary>
    internal struct AABB
    {
        public const float DEFAULT_Y_BOOST = 0.005f;

        public Vector3 min;
        public Vector3 max;

        public List<Vector3> ToLevelGlVertices(bool useMinY, float yBoost = DEFAULT_Y_BOOST)
        {
            // useMinY picks which corner supplies the Y level and serves as the starting corner.
            // The eight vertices are four consecutive pairs, one per side of the rectangle at that
            // height, the first running from (lower.x, lower.z) to (lower.x, higher.z).
            Vector3 lowerY = useMinY ? min : max;
            Vector3 higherY = useMinY ? max : min;
            float fixedY = lowerY.y + yBoost;
            List<Vector3> glVertices = new Vector3[]
            {
                new Vector3(lowerY.x, fixedY, lowerY.z),
                new Vector3(lowerY.x, fixedY, higherY.z),
                new Vector3(lowerY.x, fixedY, lowerY.z),
                new Vector3(higherY.x, fixedY, lowerY.z),
                new Vector3(higherY.x, fixedY, lowerY.z),
                new Vector3(higherY.x, fixedY, higherY.z),
                new Vector3(lowerY.x, fixedY, higherY.z),
                new Vector3(higherY.x, fixedY, higherY.z)
            }.ToList();
            return glVertices;
        }
        
        public List<Vector3> ToGlVertices(float yBoost = DEFAULT_Y_BOOST)
        {
            // Builds all twelve box edges as 24 vertices: first the bottom rectangle raised by
            // yBoost, then the top rectangle at max.y with no boost, then four vertical pairs
            // running from the raised bottom up to max.y.
            float fixedY = min.y + yBoost;
            List<Vector3> glVertices = ToLevelGlVertices(true, yBoost)
                .Concat(ToLevelGlVertices(false, 0f))
                .Concat(new []
                {
                    new Vector3(min.x, fixedY, min.z),
                    new Vector3(min.x, max.y, min.z),
                    new Vector3(max.x, fixedY, min.z),
                    new Vector3(max.x, max.y, min.z),
                    new Vector3(min.x, fixedY, max.z),
                    new Vector3(min.x, max.y, max.z),
                    new Vector3(max.x, fixedY, max.z),
                    new Vector3(max.x, max.y, max.z)
                })
                .ToList();
            return glVertices;
        }

        public override string ToString()
        {
            string s = $"AABB(min={min.ToString("F5")}, max={max.ToString("F5")})";
            return s;
        }
    }

    /// <summary>
    /// A set of triangles read either as a strip or as independent triples of vertices.
    /// </summary>
    internal struct TriangleGroup
    {
        // whether or not to read the vectors using GL.TRIANGLE_STRIP
        public bool isTriStrip;

        // one entry for each triangle or triangle strip vertex
        // every four vertices/floats describe one coordinate, for consistency with WebGL
        public Vector4[] vertices;

        public override string ToString()
        {
            string str = $"TriangleGroup (isTriStrip={isTriStrip}):\n"
                          + string.Join("\n", vertices.Select(v => v.ToString("F5")).ToArray());
            return str;
        }
        
        public List<Vector3> ToGlVertices(float yBoost = AABB.DEFAULT_Y_BOOST)
        {
            List<Vector3> glVertices = new List<Vector3>();
            int stride = isTriStrip ? 1 : 3; // GL.TRIANGLE_STRIP draws at stride 1
            // The output is always independent triples. A strip of 5 vertices yields windows
            // starting at 0, 1 and 2, which is 9 vertices, while a plain list of 6 starts at 0 and
            // 3. The loop runs only while idx + 2 is in range, so fewer than three vertices give
            // an empty list.
            for (int idx = 0; idx < vertices.Length - 2; idx += stride)
            {
                // Converting Vector4 to Vector3 drops the w component.
                glVertices.Add(vertices[idx]);
                glVertices.Add(vertices[idx+1]);
                glVertices.Add(vertices[idx+2]);
            }

            // boost a little bit on Y to prevent z-fighting
            Vector3 yBoostVector = new Vector3(0f, yBoost, 0f);
            for (int i = 0; i < glVertices.Count; i++)
            {
                glVertices[i] += yBoostVector;
            }

            return glVertices;
        }
    }

    /// <summary>
    /// Pairs a bounding box with the triangle groups inside it; ToString needs triangleGroups to be
    /// non-null.
    /// </summary>
    internal struct CollisionGroup
    {
        public AABB aabb;
        public TriangleGroup[] triangleGroups;

        public override string ToString()
        {
            string str = "CollisionGroup:\n"
                         + $"bounds={aabb.ToString()}\n"
                         + "triangle groups:\n"
                         + string.Join("\n", triangleGroups.Select(tg => tg.ToString()).ToArray());
            return str;
        }
    }
}
