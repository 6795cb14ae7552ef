/*
 * Draws debug geometry for the current level as colored line lists: prop bounding boxes, the
 * katamari's boundary points, collision meshes, wall-contact normals and prop vault points.
 * Positions come from three places: raw simulation memory (scaled down by 100), Unity transforms,
 * and the prop list in GlobalWork. The constructor registers four compute callbacks with
 * GLRenderer. Each callback checks its own toggle, clears a color-to-vertex dictionary owned by
 * this instance, and refills it with consecutive vertex pairs. Because the dictionaries and lists
 * are reused on every call, a caller must not hold a returned list across calls. The public Toggle
 * methods flip the flags and ask the renderer to rerender.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using PMod.Gameplay;
using PMod.Recording;
using PMod.Renderer;

namespace PMod.Simulation
{
    /// <summary>
    /// Computes geometry within a level, such as Katamari or prop bounding boxes, and renders those using the GLRenderer class.
    /// </summary>
    public class GeometryViewer : SingletonMonoBehaviour<GeometryViewer>
    {
        /// <summary>
        /// Each singleton is fetched once, during static initialization of this class, and then
        /// shared by every instance.
        /// </summary>
        private static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        private static SimulationMemory simulationMemory = SingletonMonoBehaviour<SimulationMemory>.Instance;
        private static EventBus eventBus = SingletonMonoBehaviour<EventBus>.Instance;
        private static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
        private static GLRenderer glRenderer = SingletonMonoBehaviour<GLRenderer>.Instance;
        private static WorldTextRenderer textRenderer = SingletonMonoBehaviour<WorldTextRenderer>.Instance;
        private static MonoDataReader monoDataReader = SingletonMonoBehaviour<MonoDataReader>.Instance;

        /// <summary>
        /// A box has eight corners; ReadBoundingBox reads this many 16-byte vertex records.
        /// </summary>
        private const int NUM_BOX_VERTICES = 8;
        // Only draw bounding boxes of props within distance relative to the katamari diameter
        private const float PROP_GEOMETRY_DRAW_DISTANCE = 25.0f;
        // Pairs of bounding box vertex indices, forming line segments along the box edges
        private readonly int[] MINIMAL_BOX_VERTICES = new[] {
            0, 1, 1, 3, 3, 2, 2, 0,
            0, 6, 6, 4, 4, 2, 1, 7,
            7, 6, 6, 0, 3, 5, 5, 7,
            4, 5
        };
        // Nudge the vertices outward so that they render above the default "z" presentation.
        private readonly int[][] NUDGE_SIGNS = new[] {
            new[] { -1, -1, -1 },
            new[] { -1, 1, -1, },
            new[] { 1, -1, -1 },
            new[] { 1, 1, -1 },
            new[] { 1, -1, 1 },
            new[] { 1, 1, 1 },
            new[] { -1, -1, 1 },
            new[] { -1, 1, 1 },
        };
        /// <summary>
        /// Index pairs over the eight box corners, grouped three pairs per triangle; nothing in
        /// this class reads this array.
        /// </summary>
        private readonly int[] TRIANGLE_BOX_VERTICES = new[] {
            0,1, 1,2, 2,0,  2,1, 1,3, 3,2,  3,2, 2,3, 4,3, 4,5, 5,6, 6,4, 6,5, 5,7, 7,6,
            7,6, 6,0, 0,7,  0,7, 7,1, 1,0,  1,7, 7,3, 3,1,  3,7, 7,5, 5,3,  5,3, 3,4,
            4,5, 4,2, 2,6,  6,4, 6,0, 0,2,  2,6
        };

        private readonly Color UNATTACHED_OBJ_BBOX_COLOR = Color.cyan;
        private readonly Color ATTACHED_OBJ_BBOX_COLOR = Color.magenta;
        private readonly Color INTERNAL_KAT_BOUNDARY_COLOR = Color.red;
        private readonly Color INDUCED_KAT_BOUNDARY_COLOR = Color.blue;
        private readonly Color COLLISION_MESH_COLOR = Color.green;
        private readonly Color PROP_VAULT_POINT_COLOR = Color.green;
        /// <summary>
        /// Each corner moves by ±0.0001 per axis in prop-local space, before the prop matrix is
        /// applied.
        /// </summary>
        private const float NUDGE_MAG = 0.0001f;

        /// <summary>
        /// Lists are created up front for each color, so the compute methods can index the
        /// dictionaries without key checks and simply Clear and refill them.
        /// </summary>
        public GeometryViewer()
        {
            this.katBoundaryVertexMap = new Dictionary<Color, List<Vector3>> {
                { this.INTERNAL_KAT_BOUNDARY_COLOR, new List<Vector3>() },
                { this.INDUCED_KAT_BOUNDARY_COLOR, new List<Vector3>() },
            };
            this.propBboxVertexMap = new Dictionary<Color, List<Vector3>> {
                { this.UNATTACHED_OBJ_BBOX_COLOR, new List<Vector3>() },
                { this.ATTACHED_OBJ_BBOX_COLOR, new List<Vector3>() },
            };
            this.collisionMeshVertexMap = new Dictionary<Color, List<Vector3>> {
                { this.COLLISION_MESH_COLOR, new List<Vector3>() }
            };
            this.propVaultPointVertexMap = new Dictionary<Color, List<Vector3>> {
                { this.PROP_VAULT_POINT_COLOR, new List<Vector3>() }
            };

            // Registration order is prop boxes, katamari boundary, collision mesh, then vault
            // points; the other compute methods in this class are not registered here.
            glRenderer.AddSource(this.ComputePropBboxVertexMap);
            glRenderer.AddSource(this.ComputeKatBoundaryVertexMap);
            glRenderer.AddSource(this.ComputeCollisionMeshVertexMap);
            glRenderer.AddSource(this.ComputePropVaultPoints);
        }

        public bool IsDqableGeometryDrawn()
        {
            // True when any of the five draw toggles is on; hits and contact-normal drawing have
            // no toggle and are not counted.
            return this.shouldDrawUnattachedBbox ||
                this.shouldDrawAttachedBbox ||
                this.shouldDrawCollisionMesh ||
                this.shouldDrawKatBoundary ||
                this.shouldDrawPropVaultPoints;
        }

        public void ToggleDrawUnattachedBbox()
        {
            this.shouldDrawUnattachedBbox = !this.shouldDrawUnattachedBbox;
            // The flag alone changes nothing on screen until the renderer calls the sources again,
            // so a rerender is requested right after each flip.
            glRenderer.ForceRerender();
        }

        public void ToggleDrawAttachedBbox()
        {
            this.shouldDrawAttachedBbox = !this.shouldDrawAttachedBbox;
            glRenderer.ForceRerender();
        }

        public void ToggleDrawKatamariMesh()
        {
            this.shouldDrawKatBoundary = !this.shouldDrawKatBoundary;
            // Katamari mesh visibility in gameplay is set to the new flag value, so turning the
            // boundary lines on shows the mesh as well.
            gameplay.SetKatamariMeshVisibility(this.shouldDrawKatBoundary);
            glRenderer.ForceRerender();
        }

        public void ToggleDrawCollisionMesh()
        {
            this.shouldDrawCollisionMesh = !this.shouldDrawCollisionMesh;
            glRenderer.ForceRerender();
        }

        public void ToggleDrawPropVaultPoints()
        {
            this.shouldDrawPropVaultPoints = !this.shouldDrawPropVaultPoints;
            glRenderer.ForceRerender();
        }

        /// <summary>
        /// Returns the eight local-space corners of the prop's box, each nudged outward by
        /// NUDGE_SIGNS and divided by 100.
        /// </summary>
        private Vector3[] ReadBoundingBox(int monoCtrlIndex)
        {
            // Control-prop records are 3024 bytes apart, so index 2 starts 6048 bytes past the
            // table offset.
            var addr = SimulationValues.CONTROL_PROPS_0XBD0.offset + 3024 * monoCtrlIndex;

            var bboxFieldValue = SimulationValues.CONTROL_PROP_0xBD0_FIELDS["boundingBox"];
            var verticesBytes = simulationMemory.Read(bboxFieldValue.AddOffset(addr));
            var vertices = new Vector3[NUM_BOX_VERTICES];
            for (int i = 0 ; i < NUM_BOX_VERTICES ; i++)
            {
                // Each vertex record is 16 bytes, with x, y and z floats at +0, +4 and +8; vertex
                // 2's x is at byte 32. Bytes 12 to 15 of each record are not read.
                var signs = this.NUDGE_SIGNS[i];
                // Vertex coordinates IEEE-754 floats located at 4-bytes at this location
                vertices[i] = new Vector3(
                    (signs[0] * NUDGE_MAG) + (BitConverter.ToSingle(verticesBytes, i * 16 + 0x0) / 100.0f),
                    (signs[1] * NUDGE_MAG) + (BitConverter.ToSingle(verticesBytes, i * 16 + 0x4) / 100.0f),
                    (signs[2] * NUDGE_MAG) + (BitConverter.ToSingle(verticesBytes, i * 16 + 0x8) / 100.0f)
                );
            }
            return vertices;
        }

        /// <summary>
        /// Builds the prop's local-to-world matrix from its Unity transform.
        /// </summary>
        private Matrix4x4 GetPropMatrix(int monoCtrlIndex)
        {
            var prop = gWork.listProp[monoCtrlIndex];
            var obj = prop.gameObject;

            var matrix = obj.transform.localToWorldMatrix;

            if (prop.isMultiMesh)
            {
                // Right-multiplying applies the first monoRotation in local space before the
                // object transform.
                matrix = matrix * Matrix4x4.Rotate(prop.monoRotation[0]);
            }

            return matrix;
        }

        /// <summary>
        /// Transforms the eight corners to world space once, then expands them through the index
        /// list. The 26-entry MINIMAL_BOX_VERTICES gives 26 points, which form 13 line pairs.
        /// </summary>
        private Vector3[] GetBoundingBoxVertices(int[] vertexIndices, int monoCtrlIndex)
        {
            var vertices = this.ReadBoundingBox(monoCtrlIndex);

            var matrix = this.GetPropMatrix(monoCtrlIndex);

            for (int i = 0 ; i < vertices.Length ; i++)
            {
                vertices[i] = matrix.MultiplyPoint(vertices[i]);
            }

            var points = new Vector3[vertexIndices.Length];
            for (int i = 0 ; i < points.Length ; i++)
            {
                points[i] = vertices[vertexIndices[i]];
            }

            return points;
        }

        private bool CanDrawPropGeometry(AttachableProp prop)
        {
            // Rejects null props and props with a negative control index; ReadBoundingBox would
            // otherwise compute an address before the table.
            if (prop == null || prop.monoControlIndex < 0) { return false; }
            // Distance is multiplied by 100 to compare against the diameter. With diameter 10 the
            // limit is 250, so a prop 2 units away (200) passes if it is displayed.
            var distance = Vector3.Magnitude(gWork.katamariPosition - prop.transform.position) * 100.0f;
            return distance < (PROP_GEOMETRY_DRAW_DISTANCE * gWork.katamariDiameter[0]) && prop.isDisp;
        }

        // A Dictionary of Color => set of vertices of those colors
        private Dictionary<Color, List<Vector3>> ComputePropBboxVertexMap()
        {
            // Both lists are emptied on every call, including when both toggles are off. In that
            // case the map comes back with empty lists rather than null.
            var unattachedVs = this.propBboxVertexMap[this.UNATTACHED_OBJ_BBOX_COLOR];
            var attachedVs = this.propBboxVertexMap[this.ATTACHED_OBJ_BBOX_COLOR];

            unattachedVs.Clear();
            attachedVs.Clear();

            foreach (var prop in gWork.listProp)
            {
                if (!this.CanDrawPropGeometry(prop)) { continue; }
                // Attachment state picks both the toggle that applies and the list the box goes
                // into, so attached boxes end up magenta and unattached ones cyan.
                var shouldDraw = prop.IsAttachedToKatamari ? this.shouldDrawAttachedBbox : this.shouldDrawUnattachedBbox;
                if (!shouldDraw) { continue; }

                var vs = this.GetBoundingBoxVertices(this.MINIMAL_BOX_VERTICES, prop.monoControlIndex);
                var drawList = prop.IsAttachedToKatamari ? attachedVs : unattachedVs;
                drawList.AddRange(vs);
            }
            return this.propBboxVertexMap;
        }

        private int GetNumInternalKatamariBoundaryPoints()
        {
            // Reads a signed 16-bit count from a fixed offset in simulation memory.
            return BitConverter.ToInt16(simulationMemory.Read(new SimulationValue {
                offset = 1511408L,
                bytes = 2
            }), 0);
        }

        /// <summary>
        /// Reads up to 63 records of 96 bytes each, and returns each record's first three floats
        /// divided by 100.
        /// </summary>
        public Vector3[] GetKatamariBoundaryPoints()
        {
            const int NUM_BOUNDARY_POINTS = 63;
            var katPointsValue = new SimulationValue
            {
                offset = 1499216L,
                bytes = 96
            };

            var numInternalPoints = this.GetNumInternalKatamariBoundaryPoints();
            var boundary = new List<Vector3>();
            for (int i = 0 ; i < NUM_BOUNDARY_POINTS ; i++)
            {
                var pointBytes = simulationMemory.Read(katPointsValue.AddOffset(i * 96L));

                // The first numInternalPoints records are always kept. After them, the first
                // record whose 8-byte value at +80 is zero ends the list. With 10 internal points
                // and record 25 zero there, 25 points (0 to 24) come back.
                if (i >= numInternalPoints && BitConverter.ToInt64(pointBytes, 80) == 0) { break; }
                boundary.Add(new Vector3(
                    BitConverter.ToSingle(pointBytes, 0x00) / 100.0f,
                    BitConverter.ToSingle(pointBytes, 0x04) / 100.0f,
                    BitConverter.ToSingle(pointBytes, 0x08) / 100.0f
                ));
            }
            return boundary.ToArray();
        }

        // The Katamari is defined by up to 63 vertices. The first members of
        // this array (numInternalPoints) are internal to the sphere.
        // The remaining members are located on the surface of the sphere.
        // Each point is drawn as a line from the Katamari's center.
        public Dictionary<Color, List<Vector3>> ComputeKatBoundaryVertexMap()
        {
            // Null is returned when the toggle is off, unlike ComputePropBboxVertexMap, which
            // always returns its map.
            if (!this.shouldDrawKatBoundary) { return null; }

            var katInternalVertexList = this.katBoundaryVertexMap[this.INTERNAL_KAT_BOUNDARY_COLOR];
            var katBoundaryVertexList = this.katBoundaryVertexMap[this.INDUCED_KAT_BOUNDARY_COLOR];
            katInternalVertexList.Clear();
            katBoundaryVertexList.Clear();

            var katPos = gWork.katamariPosition;
            var points = this.GetKatamariBoundaryPoints();
            // The count is read again here, and it must match the one used inside
            // GetKatamariBoundaryPoints to split points into the two colors.
            var numInternalPoints = this.GetNumInternalKatamariBoundaryPoints();
            // Render lines for the de facto surface of sphere
            for (int i = 0 ; i < numInternalPoints ; i++)
            {
                katInternalVertexList.Add(katPos);
                katInternalVertexList.Add(points[i]);
            }
            for (int i = numInternalPoints ; i < points.Length ; i++)
            {
                katBoundaryVertexList.Add(katPos);
                katBoundaryVertexList.Add(points[i]);
            }
            return this.katBoundaryVertexMap;
        }

        /// <summary>
        /// Shares katBoundaryVertexMap with ComputeKatBoundaryVertexMap, so calling either one
        /// overwrites the other's output.
        /// </summary>
        public Dictionary<Color, List<Vector3>> ComputeKatBoundaryTriangulationVertexMap()
        {
            if (!this.shouldDrawKatBoundary) { return null; }

            var katInternalVertexList = this.katBoundaryVertexMap[this.INTERNAL_KAT_BOUNDARY_COLOR];
            var katBoundaryVertexList = this.katBoundaryVertexMap[this.INDUCED_KAT_BOUNDARY_COLOR];
            katInternalVertexList.Clear();
            katBoundaryVertexList.Clear();

            var points = this.GetKatamariBoundaryPoints();
            var katPos = gWork.katamariPosition;
            var numInternalPoints = this.GetNumInternalKatamariBoundaryPoints();
            // External points are the ones after the internal prefix; they are drawn as spokes
            // from the katamari position.
            var numExternalPoints = points.Length - numInternalPoints;

            // Render lines for the de facto surface of sphere
            for (int i = 0 ; i < this.meshTriangulationIndices.Length - 2 ; i += 3)
            {
                // Each index triple becomes three edge pairs (a-b, b-c, c-a). The 87 indices give
                // 29 triangles that reference points 0 to 17, so points must hold at least 18
                // entries.
                katInternalVertexList.Add(points[this.meshTriangulationIndices[i+0]]);
                katInternalVertexList.Add(points[this.meshTriangulationIndices[i+1]]);
                katInternalVertexList.Add(points[this.meshTriangulationIndices[i+1]]);
                katInternalVertexList.Add(points[this.meshTriangulationIndices[i+2]]);
                katInternalVertexList.Add(points[this.meshTriangulationIndices[i+2]]);
                katInternalVertexList.Add(points[this.meshTriangulationIndices[i+0]]);
            }

            for (int i = 0 ; i < numExternalPoints ; i++)
            {
                var point = points[i + numInternalPoints];
                katBoundaryVertexList.Add(katPos);
                katBoundaryVertexList.Add(point);
            }
            return this.katBoundaryVertexMap;
        }

        /// <summary>
        /// Labels every boundary point with its array index. The shared meshLabels list is cleared
        /// and refilled on each call.
        /// </summary>
        private List<WorldText> LabelKatamariMeshBoundaryPoints()
        {
            this.meshLabels.Clear();
            var points = this.GetKatamariBoundaryPoints();
            for (int i = 0 ; i < points.Length ; i++)
            {
                this.meshLabels.Add(new WorldText
                {
                    text = i.ToString(),
                    worldPosition = points[i]
                });
            }
            return this.meshLabels;
        }

        public Dictionary<Color, List<Vector3>> ComputeHitsVertexMap()
        {
            // This map has no toggle. Hits are added as point0-to-point1 segments, all in cyan.
            var vertices = this.hitVertexMap[Color.cyan];
            vertices.Clear();

            var hits = CollisionHelper.GetHitDataCache();

            foreach (var hit in hits)
            {
                List<Vector3> drawList = null;
                // A hit is drawn when it excludes objects, or when it includes objects and has
                // callType 0. Any other hit is skipped.
                if (!hit.includeObjects)
                {
                    drawList = vertices;
                }
                else
                {
                    if (hit.callType == 0)
                    {
                        drawList = vertices;
                    }
                }

                if (drawList != null)
                {
                    drawList.Add(hit.point0);
                    drawList.Add(hit.point1);
                }
            }
            return this.hitVertexMap;
        }

        public Dictionary<Color, List<Vector3>> ComputeCollisionMeshVertexMap()
        {
            if (!this.shouldDrawCollisionMesh) { return null; }

            var vertices = this.collisionMeshVertexMap[this.COLLISION_MESH_COLOR];
            vertices.Clear();

            // Every Collider in the scene is fetched on each call, and only MeshColliders with a
            // shared mesh are used.
            var colliders = GameObject.FindObjectsOfType<Collider>();

            foreach (var collider in colliders)
            {
                if (collider is MeshCollider)
                {
                    var meshCollider = collider as MeshCollider;
                    if (meshCollider.sharedMesh == null)
                    {
                        continue;
                    }

                    var prop = collider.transform.GetComponentInParent<AttachableProp>();

                    // Colliders under a prop that is attached to the katamari are skipped.
                    if (prop != null && prop.IsAttachedToKatamari)
                    {
                        continue;
                    }

                    var distance = (meshCollider.transform.position - gWork.katamariPosition).magnitude * 100.0f;
                    // Uses the same 100-scaled distance limit as CanDrawPropGeometry, measured
                    // from the collider's transform position.
                    if (distance > (PROP_GEOMETRY_DRAW_DISTANCE * gWork.katamariDiameter[0])) { continue; }
                    var meshTriangles = meshCollider.sharedMesh.triangles;
                    var meshVerts = meshCollider.sharedMesh.vertices;
                    var worldVerts = new Vector3[meshVerts.Length];

                    if (meshTriangles == null || meshVerts == null)
                    {
                        continue;
                    }

                    for (int i = 0 ; i < meshVerts.Length ; i++)
                    {
                        // Mesh vertices are transformed to world space once each, so vertices
                        // shared between triangles are not transformed again.
                        worldVerts[i] = meshCollider.transform.TransformPoint(meshVerts[i]);
                    }

                    // Each triangle adds its three edges as six vertices.
                    for (int i = 0 ; i < meshTriangles.Length ; i += 3)
                    {
                        vertices.Add(worldVerts[meshTriangles[i+0]]);
                        vertices.Add(worldVerts[meshTriangles[i+1]]);
                        vertices.Add(worldVerts[meshTriangles[i+1]]);
                        vertices.Add(worldVerts[meshTriangles[i+2]]);
                        vertices.Add(worldVerts[meshTriangles[i+2]]);
                        vertices.Add(worldVerts[meshTriangles[i+0]]);
                    }
                }
            }
            return this.collisionMeshVertexMap;
        }

        /// <summary>
        /// Adds two segments from the wall contact point, one along each wall normal. Each segment
        /// is the katamari diameter divided by 100 long, so a diameter of 30 gives 0.3 units.
        /// </summary>
        public Dictionary<Color, List<Vector3>> ComputeContactWallNormal()
        {
            var vs = this.contactWallNormalVertexMap[Color.magenta];
            vs.Clear();

            var normal = simulationMemory.ReadVector(SimulationValues.PLAYER_0x3BD0_FIELDS["wallNormal_unit"]);
            var otherNormal = simulationMemory.ReadVector(SimulationValues.PLAYER_0x3BD0_FIELDS["otherWallNormal_unit"]);
            var contactPoint = simulationMemory.ReadVector(SimulationValues.PLAYER_0x3BD0_FIELDS["wallContactPoint"]) / 100.0f;

            vs.Add(contactPoint);
            vs.Add(contactPoint + (normal * gWork.katamariDiameter[0] / 100.0f));
            vs.Add(contactPoint);
            vs.Add(contactPoint + (otherNormal * gWork.katamariDiameter[0] / 100.0f));

            return this.contactWallNormalVertexMap;
        }

        /// <summary>
        /// Name-prop records are 48 bytes apart. Only the first byte of the field is returned, so
        /// the count ranges from 0 to 255.
        /// </summary>
        public int GetNumPropVaultPoints(int monoNameIndex)
        {
            var offsetValue = SimulationValues.NAME_PROPS_0x30["numVaultPoints"].AddOffset(567432 + (48 * monoNameIndex));
            var mappedValue = simulationMemory.Read(offsetValue);

            return mappedValue[0];
        }

        public Dictionary<Color, List<Vector3>> ComputePropVaultPoints()
        {
            if (!this.shouldDrawPropVaultPoints) { return null; }

            var drawList = this.propVaultPointVertexMap[this.PROP_VAULT_POINT_COLOR];
            drawList.Clear();

            // Half-width of the marker cube drawn at each vault point; with diameter 10 it is
            // 0.008, giving a cube side of 0.016.
            var segmentLength = this.baseBoxSegmentLength * gWork.katamariDiameter[0];

            foreach (var prop in gWork.listProp)
            {
                if (!this.CanDrawPropGeometry(prop)) { continue; }
                if (prop.IsAttachedToKatamari) { continue; }

                var numVaultPoints = this.GetNumPropVaultPoints(prop.u16MonoNameIdx);

                // Props whose vault-point count is 0 or 8 get no markers.
                if (numVaultPoints == 0 || numVaultPoints == 8) { continue; }

                var points = monoDataReader.ReadVaultPoints(gWork.playMission, prop.u16MonoNameIdx, numVaultPoints);
                var matrix = this.GetPropMatrix(prop.monoControlIndex);

                for (int i = 0 ; i < points.Length ; i++)
                {
                    // Vault points are divided by 100 and then placed with the same prop matrix as
                    // the bounding boxes.
                    var localPoint = points[i] / 100.0f;
                    var worldPoint = matrix.MultiplyPoint(localPoint);

                    // Every vault point adds 24 vertices, that is 12 cube edges.
                    for (int k = 0 ; k < this.boxSegmentDeltas.Length ; k++)
                    {
                        drawList.Add(worldPoint + (this.boxSegmentDeltas[k] * segmentLength));
                    }
                }
            }

            return this.propVaultPointVertexMap;
        }

        /// <summary>
        /// Index triples into the katamari boundary points; only
        /// ComputeKatBoundaryTriangulationVertexMap reads this array.
        /// </summary>
        private readonly int[] meshTriangulationIndices = new[] {
            0, 1, 2,
            1, 2, 3,
            2, 3, 4,
            0, 2, 4,
            3, 4, 5,
            4, 5, 6,
            5, 6, 7,
            6, 7, 8,
            4, 6, 8,
            0, 4, 8,
            7, 8, 9,
            8, 9, 10,
            9, 10, 11,
            0, 1, 11,
            0, 10, 11,
            1, 3, 12,
            3, 12, 13,
            3, 5, 13,
            12, 13, 14,
            5, 13, 14,
            7, 14, 15,
            7, 9, 15,
            14, 15, 16,
            12, 14, 16,
            9, 15, 16,
            9, 11, 16,
            11, 16, 17,
            12, 16, 17,
            1, 12, 17,
        };

        private List<WorldText> meshLabels = new List<WorldText>();

        /// <summary>
        /// All toggles start off, so nothing is drawn until a Toggle method is called.
        /// </summary>
        private bool shouldDrawUnattachedBbox = false;
        private bool shouldDrawAttachedBbox = false;
        /// <summary>
        /// Allocated once in the constructor; only the contained lists change after that.
        /// </summary>
        private readonly Dictionary<Color, List<Vector3>> propBboxVertexMap;

        private bool shouldDrawKatBoundary = false;
        private readonly Dictionary<Color, List<Vector3>> katBoundaryVertexMap;

        private bool shouldDrawCollisionMesh = false;
        private readonly Dictionary<Color, List<Vector3>> collisionMeshVertexMap;

        private bool shouldDrawPropVaultPoints = false;
        private readonly Dictionary<Color, List<Vector3>> propVaultPointVertexMap;

        private readonly Dictionary<Color, List<Vector3>> hitVertexMap = new Dictionary<Color, List<Vector3>> {
            { Color.cyan, new List<Vector3>() }
        };

        private readonly Dictionary<Color, List<Vector3>> contactWallNormalVertexMap = new Dictionary<Color, List<Vector3>> {
            { Color.magenta, new List<Vector3>() },
        };

        private float baseBoxSegmentLength = 0.0008f;
        /// <summary>
        /// Twelve pairs of unit-cube corner offsets, one pair per cube edge, scaled by
        /// segmentLength around each vault point.
        /// </summary>
        private Vector3[] boxSegmentDeltas = new[] {
            new Vector3( 1f,  1f, -1f), new Vector3(-1f,  1f, -1f),
            new Vector3(-1f,  1f, -1f), new Vector3(-1f, -1f, -1f),
            new Vector3(-1f, -1f, -1f), new Vector3( 1f, -1f, -1f),
            new Vector3( 1f, -1f, -1f), new Vector3( 1f,  1f, -1f),
            new Vector3( 1f,  1f,  1f), new Vector3(-1f,  1f,  1f),
            new Vector3(-1f,  1f,  1f), new Vector3(-1f, -1f,  1f),
            new Vector3(-1f, -1f,  1f), new Vector3( 1f, -1f,  1f),
            new Vector3( 1f, -1f,  1f), new Vector3( 1f,  1f,  1f),
            new Vector3( 1f,  1f, -1f), new Vector3( 1f,  1f,  1f),
            new Vector3(-1f,  1f, -1f), new Vector3(-1f,  1f,  1f),
            new Vector3(-1f, -1f, -1f), new Vector3(-1f, -1f,  1f),
            new Vector3( 1f, -1f, -1f), new Vector3( 1f, -1f,  1f),
        };
    }
}
