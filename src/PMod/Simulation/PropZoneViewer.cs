/*
 * Parses the collision layout of a mission's mono data into collision groups, each holding a
 * bounding box and a list of triangle groups. Only the bounding box outlines are passed to
 * GLRenderer, as red line vertices. The map is rebuilt when the event bus reports that physics has
 * started or the area has changed, and it is emptied when physics stops. The class also owns the
 * -100 factor that converts simulation coordinates to Unity coordinates, which PropMotion uses as
 * well.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using PMod.Renderer;

namespace PMod.Simulation {
    class PropZoneViewer : SingletonMonoBehaviour<PropZoneViewer> {
        /// <summary>
        /// Dividing by -100 scales a value down by a hundredth and flips its sign, so 150 becomes
        /// -1.5.
        /// </summary>
        internal const int SIM_TO_UNITY_COORD_FACTOR = -100;

        private static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        private static EventBus eventBus = SingletonMonoBehaviour<EventBus>.Instance;
        private static GLRenderer glRenderer = SingletonMonoBehaviour<GLRenderer>.Instance;
        
        private readonly Color AABB_COLOR = Color.red;
        private readonly Color TRIANGLE_COLOR = Color.green;

        private Dictionary<Color, List<Vector3>> zoneVertexMap = null;
        private bool shouldDrawZones = false;

        public PropZoneViewer() {
            string id = this.GetType().ToString();
            // UpdateZoneVertexMap reads gWork.monoData for the current mission, so it runs on
            // these events rather than every frame.
            eventBus.On (VOID_EVENT.GAME_PHYSICS_START, id, 0, (Action)UpdateZoneVertexMap);
            eventBus.On (VOID_EVENT.GAME_AREA_CHANGED, id, 0, (Action)UpdateZoneVertexMap);
            eventBus.On (VOID_EVENT.GAME_PHYSICS_STOP, id, 0, (Action)ClearZoneVertexMap);
            
            zoneVertexMap = new Dictionary<Color, List<Vector3>>{
                {AABB_COLOR, new List<Vector3>()},
                {TRIANGLE_COLOR, new List<Vector3>()}
            };
            glRenderer.AddSource(GetZoneVertexMap);
        }

        public void ToggleDrawZones() {
            shouldDrawZones = !shouldDrawZones;
            glRenderer.ForceRerender();
        }

        /// <summary>
        /// Returns the same dictionary that the events keep updating, or null to hide the overlay.
        /// </summary>
        Dictionary<Color, List<Vector3>> GetZoneVertexMap() {
            return shouldDrawZones ? zoneVertexMap : null;
        }

        public void UpdateZoneVertexMap() {
            zoneVertexMap = ComputeMapCollision(gWork.playMission, gWork.playArea);
        }

        public void ClearZoneVertexMap() {
            zoneVertexMap[AABB_COLOR].Clear();
            zoneVertexMap[TRIANGLE_COLOR].Clear();
        }

        public Dictionary<Color, List<Vector3>> ComputeMapCollision(DefineEnum.GAMEINFO_MIS mission, int maxArea) {
            // The list is fetched before clearing; clearing empties it in place, so this reference
            // stays valid and is then refilled.
            List<Vector3> aabbVertices = zoneVertexMap[AABB_COLOR];
            ClearZoneVertexMap();

            var monoData = gWork.monoData[(int)mission];
            // The int32 at byte 4 of the mono data is the byte offset of the collision area.
            int monoOffset = BitConverter.ToInt32(monoData, 4);
            
            ZoneParser zoneCollisionData = ParseAreaCollision(monoData, monoOffset);
            
            foreach (var collisionGroup in zoneCollisionData.collisionGroups) {
                var aabb = collisionGroup.aabb;
                aabbVertices.AddRange(aabb.ToLevelGlVertices(true, 0.005f));
            }

            return zoneVertexMap;
        }

        public AABB ParseAABB(byte[] monoData, int aabbOffset) {
            // An AABB is 24 bytes: three floats for min followed by three for max. Because the
            // factor is negative, a sim min of 100 and max of 200 become -1 and -2, so min holds
            // the larger Unity values.
            var min = new Vector3(
                BitConverter.ToSingle(monoData, aabbOffset     )/SIM_TO_UNITY_COORD_FACTOR, 
                BitConverter.ToSingle(monoData, aabbOffset + 4 )/SIM_TO_UNITY_COORD_FACTOR, 
                BitConverter.ToSingle(monoData, aabbOffset + 8 )/SIM_TO_UNITY_COORD_FACTOR
            );
            var max = new Vector3(
                BitConverter.ToSingle(monoData, aabbOffset + 12 )/SIM_TO_UNITY_COORD_FACTOR, 
                BitConverter.ToSingle(monoData, aabbOffset + 16 )/SIM_TO_UNITY_COORD_FACTOR, 
                BitConverter.ToSingle(monoData, aabbOffset + 20 )/SIM_TO_UNITY_COORD_FACTOR
            );
            AABB aabb = new AABB {min=min, max=max};
            return aabb;
        }

        public Vector4 ParseVec4(byte[] monoData, int vec4Offset) {
            var vec4 = new Vector4(
                BitConverter.ToSingle(monoData, vec4Offset     )/SIM_TO_UNITY_COORD_FACTOR, 
                BitConverter.ToSingle(monoData, vec4Offset + 4 )/SIM_TO_UNITY_COORD_FACTOR, 
                BitConverter.ToSingle(monoData, vec4Offset + 8 )/SIM_TO_UNITY_COORD_FACTOR,
                BitConverter.ToSingle(monoData, vec4Offset + 12 )/SIM_TO_UNITY_COORD_FACTOR
            );
            return vec4;
        }
        
        public TriangleGroup ParseTriangleGroup(byte[] monoData, int triangleGroupOffset) {
            // The header's first 16-bit value holds the triangle count in its low 7 bits and a
            // strip flag in bit 7. For example, 0x85 is a strip of 5 triangles with 7 vertices,
            // and 0x05 is a plain list with 15 vertices.
            int numVerticesData = (int)BitConverter.ToChar(monoData, triangleGroupOffset);
            int numTriangles = numVerticesData & 0x7f;
            int triangleGroupHeaderSize = 8;
            int vec4Size = 4*4;
            bool isTriStrip = ((numVerticesData >> 7) & 1) != 0;
            
            int numVertices = isTriStrip ? numTriangles + 2 : numTriangles * 3;
            Vector4[] vertices = new Vector4[numVertices];

            for (int vertexIndex = 0; vertexIndex < numVertices; vertexIndex += 1) {
                 // Vertices start after the 8-byte header and are 16 bytes each; all four
                 // components, w included, are divided by the factor.
                 vertices[vertexIndex] = ParseVec4(monoData, triangleGroupOffset + triangleGroupHeaderSize + vertexIndex * vec4Size);
            }
            
            var triangleGroup = new TriangleGroup{
                isTriStrip=isTriStrip, vertices=vertices
            };
            return triangleGroup;
        }
        
        public ZoneParser ParseAreaCollision(byte[] monoData, int areaOffset) {
            // The area header holds a 16-bit group count at byte 0 and, at byte 4, an int32 that
            // locates the 24-byte AABB records relative to the area; group i's AABB is at area +
            // that value + 8 + 24*i.
            int numGroups = (int)BitConverter.ToChar(monoData, areaOffset);
            int collisionGroupDataOffset = BitConverter.ToInt32(monoData, areaOffset + 4);
            CollisionGroup[] collisionGroups = new CollisionGroup[numGroups];
            
            for (int collGroupIndex = 0; collGroupIndex < numGroups; collGroupIndex += 1) {
                collisionGroups[collGroupIndex] = new CollisionGroup();

                int aabbOffset = areaOffset + (collisionGroupDataOffset + 8) + collGroupIndex*24;
                collisionGroups[collGroupIndex].aabb = ParseAABB(monoData, aabbOffset);

                List<TriangleGroup> triangleGroups = new List<TriangleGroup>();
                // Per-group int32 offsets start at area byte 8, one every 4 bytes, and each points
                // to the group's first triangle group relative to the area.
                int definitionsOffset = areaOffset + BitConverter.ToInt32(monoData, areaOffset + 8 + collGroupIndex*4);
                int nextTriangleGroupIdentifier = definitionsOffset;
                while (true) {
                    var triangleGroup = ParseTriangleGroup(monoData, nextTriangleGroupIdentifier);
                    triangleGroups.Add(triangleGroup);
                    // Steps past the 8-byte header, 16 bytes per vertex and 4 further bytes, so a
                    // strip of 3 triangles takes 8+4+16*5 = 92 bytes. A group's list ends when the
                    // byte just before the new position is 0x97.
                    nextTriangleGroupIdentifier += 8 + 4 + 16*triangleGroup.vertices.Length;
                    int lastByte = (int)monoData[nextTriangleGroupIdentifier - 1];
                    if (lastByte == 0x97) {
                        break;
                    }
                }
                collisionGroups[collGroupIndex].triangleGroups = triangleGroups.ToArray();
            }
            
            var zoneCollisionGroup = new ZoneParser{collisionGroups=collisionGroups};
            return zoneCollisionGroup;
        }
    }
}
