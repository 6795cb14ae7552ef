/*
 * Models katamari diameter from the objects picked up. Each mission starts at a fixed diameter,
 * and each object's pickup volume is added after scaling by a decay multiplier read off a
 * per-mission piecewise-linear curve over diameter. ComputeKatamariDiam walks attached props in
 * pickup order, because the multiplier depends on the diameter reached so far. ComputedVolumeDiff
 * and ComputedDiamDiff compare that result with the live values in gWork. Diameters are in
 * centimeters and volumes in cubic meters; DiamToVol and VolToDiam convert between them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using PMod.Gameplay;

namespace PMod.Data {
    static class SizeCalc {
        static GlobalWork gWork = GlobalWork.Instance;
        static PModGameplay gameplay = PModGameplay.Instance;

        /// <summary>
        /// Added to every diameter used for a decay lookup and to the returned diameter, so a 5 cm
        /// start is looked up at 5.02 cm.
        /// </summary>
        public static float FUDGE = 0.02f;

        /// start diams in centimeters
        public static Dictionary<DefineEnum.GAMEINFO_MIS, float> INIT_DIAM = new Dictionary<DefineEnum.GAMEINFO_MIS, float> {
            { DefineEnum.GAMEINFO_MIS.MAS1,  5f },
            { DefineEnum.GAMEINFO_MIS.MAS2,  5f },
            { DefineEnum.GAMEINFO_MIS.MAS4,  5f },
            { DefineEnum.GAMEINFO_MIS.MAS3,  10f },
            { DefineEnum.GAMEINFO_MIS.MAS5,  10f },
            { DefineEnum.GAMEINFO_MIS.MAS6,  50f },
            { DefineEnum.GAMEINFO_MIS.MAS7,  50f },
            { DefineEnum.GAMEINFO_MIS.MAS8,  10f },
            { DefineEnum.GAMEINFO_MIS.MAS9,  50f },
            { DefineEnum.GAMEINFO_MIS.MTM,  100f },

            { DefineEnum.GAMEINFO_MIS.CANCER,  22.2f },
            { DefineEnum.GAMEINFO_MIS.CYGNUS,  13.9f },
            { DefineEnum.GAMEINFO_MIS.CORONA,  55.5f },
            { DefineEnum.GAMEINFO_MIS.PISCES,  99.9f },
            { DefineEnum.GAMEINFO_MIS.VIRGO,   111.1f },
            { DefineEnum.GAMEINFO_MIS.URSA,    151.5f },
            { DefineEnum.GAMEINFO_MIS.GEMINI,  88.8f },
            { DefineEnum.GAMEINFO_MIS.TAURUS,  111.1f },
            { DefineEnum.GAMEINFO_MIS.NORTH_STAR, 300f },

            { DefineEnum.GAMEINFO_MIS.ETERNAL1,  5f },
            { DefineEnum.GAMEINFO_MIS.ETERNAL2, 10f },
            { DefineEnum.GAMEINFO_MIS.ETERNAL3, 100f },
        };

        /// <summary>
        /// Each array is flat (diameter in cm, multiplier) pairs sorted by diameter. The multiplier
        /// for a diameter is interpolated between the bracketing pairs. A mission missing here
        /// makes VolDecayMultiplier's dictionary lookup throw KeyNotFoundException.
        /// </summary>
        public static Dictionary<DefineEnum.GAMEINFO_MIS, float[]> DECAY_CONSTANTS = new Dictionary<DefineEnum.GAMEINFO_MIS, float[]> {
            { DefineEnum.GAMEINFO_MIS.MAS1,      new [] { 
                00f, 1f, 
                10f, 1f, 15f, .5f, 20f, .2f, 
                30f, .1f } },
            { DefineEnum.GAMEINFO_MIS.MAS2,      new [] { 
                00f, 1f, 
                10f, 1f, 20f, .9f, 
                30f, .5f, 40f, .1f } },
            { DefineEnum.GAMEINFO_MIS.MAS3,      new [] {
                00f, 1f, 
                50f, 1f, 75f, .5f, 
                100f, .2f,
                160f, .01f } },
            { DefineEnum.GAMEINFO_MIS.MAS4,      new [] {
                00f, 1f, 
                50f, 1f, 100f, .6f, 
                110f, .4f, 120f, .25f, 125f, .15f, 130f, .1f, 135f, 0f,
                160f, 0f } },
            { DefineEnum.GAMEINFO_MIS.MAS5,      new [] {
                00f, 1f, 
                150f, 1f, 200f, .5f, 250f, .2f, 
                300f, .1f, 
                500f, .01f } },
            { DefineEnum.GAMEINFO_MIS.MAS6,      new [] { 
                00f, 1f, 
                50f, 1f, 100f, 1f, 
                200f, .9f, 300f, .9f, 
                500f, .7f, 600f, .7f, 
                700f, .6f, 800f, .1f } },
            { DefineEnum.GAMEINFO_MIS.MAS7,      new [] { 
                00f, 1f, 
                50f, 1.1f, 100f, 1f, 300f, 1f, 500f, 1f, 
                600f, 1f, 700f, 1f, 800f, 1f, 900f, .6f, 1000f, .2f,
                1100f, .1f } },
            { DefineEnum.GAMEINFO_MIS.MAS8,      new [] { 
                00f, 1f,
                10f, 1.1f, 20f, 1.2f, 50f, 1f, 1000f, 1f, 1200f, .8f, 2000f, .7f, 2500f, .6f, 3000f, .3f} },
            { DefineEnum.GAMEINFO_MIS.MAS9,      new [] { 
                00f, 1f, 
                50f, 1f, 300f, 1.2f, 1000f, 1f, 2000f, .6f, 3000f, .8f, 4000f, .8f, 4500f, .6f, 5000f, .4f, 5500f, .2f, 6000f, .1f } },
            { DefineEnum.GAMEINFO_MIS.MTM,       new [] { 
                00f, 1f, 
                50f, 1f, 100f, 1f, 1000f, 1f, 10000f, 1.1f, 20000f, .9f, 30000f, .9f, 40000f, 1f, 50000f, 1f, 60000f, 1f, 70000f, .8f, 80000f, .7f, 90000f, .5f } },

            { DefineEnum.GAMEINFO_MIS.CANCER,    new [] { 
                0f, 1f, 
                10f, 1f, 30f, 1f, 
                50f, .5f, 60f, .3f, 
                65f, .1f, 
                70f, 0f } },
            { DefineEnum.GAMEINFO_MIS.CYGNUS,    new [] { 
                00f, 1f, 
                13f, .2f, 30f, .2f, 
                50f, .01f, 
                100f, .01f, 
                160f, .01f } },
            { DefineEnum.GAMEINFO_MIS.CORONA,    new [] { 
                00f, 1f, 40f, .7f, 
                70f, .6f, 
                100f, .5f, 150f, .4f, 
                200f, .3f, 500f, .3f } },
            { DefineEnum.GAMEINFO_MIS.PISCES,    new [] { 
                00f, 1f, 
                80f, .9f, 100f, .8f, 
                120f, .7f, 
                170f, .6f, 
                220f, .5f, 
                250f, .3f, 
                300f, .2f } },
            { DefineEnum.GAMEINFO_MIS.VIRGO,     new [] { 
                00f, 1f, 100f, .95f, 120f, .85f, 
                150f, .6f, 180f, .5f, 220f, .4f, 250f, .3f, 300f, .2f, 350f, .1f, 450f, .05f } },
            { DefineEnum.GAMEINFO_MIS.URSA,      new [] { 
                00f, 1f, 10f, 1f, 20f, 1f, 50f, 1f, 100f, 1f, 
                160f, 1f } },
            { DefineEnum.GAMEINFO_MIS.GEMINI,    new [] { 
                00f, 1f, 
                10f, 1f, 20f, 1f, 50f, 1f, 100f, .8f, 150f, .8f, 200f, .8f, 300f, .8f, 400f, .6f, 500f, .2f } },
            { DefineEnum.GAMEINFO_MIS.TAURUS,    new [] { 
                00f, 1f, 100f, 1f, 200f, 1f, 300f, 1f, 400f, 1f, 500f, 1f } },
                
            { DefineEnum.GAMEINFO_MIS.NORTH_STAR,  new [] {
                00f, 1f,
                1000, .8f, 1150f, .5f, 1300f, .1f,
            } },

            { DefineEnum.GAMEINFO_MIS.ETERNAL1, new [] {
                00f, 1,
                50f, 1, 100f, .6f, 100f, .4f,
                120f, .25f, 
                125f, .15f, 
                130f, .1f, 
                135f, 0f,
                160f, 0f,
            } },
            { DefineEnum.GAMEINFO_MIS.ETERNAL2, new [] {
                00f, 1,
                10f, 1.1f, 20f, 1.2f, 50f, 1f, 1000f, 1f, 1200f, .8f, 2000f, .7f, 2500f, .5f, 3000f, .3f,
            } },
            { DefineEnum.GAMEINFO_MIS.ETERNAL3, new [] {
                00f, 1f,
                50f, 1f, 100f, 1f, 1000f, 1f, 10000f, 1.1f, 20000f, .9f, 30000f, .9f, 40000f, 1f, 50000f, 1f, 60000f, .9f, 70000f, .7f, 80000f, .4f, 90000f, .05f,
            } }
        };

        public static float ComputedVolumeDiff() {
            var computedVol = DiamToVol(ComputeKatamariDiam(gWork));
            // A positive result means the model predicts more volume than the simulation reports.
            var gWorkVol = gWork.katamariVolume[0];
            var diff = computedVol - gWorkVol;

            return diff;
        }

        public static float ComputedDiamDiff() {
            var computed = (float)ComputeKatamariDiam(gWork);
            // Compares against the simulation's current diameter. The computed value includes
            // FUDGE.
            var sim = gWork.katamariDiameter[0];
            var diff = computed - sim;

            return diff;
        }

        /// <summary>
        /// Uses its gWork argument, which hides the static field of the same name, for both the
        /// prop list and the mission.
        /// </summary>
        public static float ComputeKatamariDiam(GlobalWork gWork) {
            var allProps = gWork.listProp;
            List<float> objVols = new List<float>();

            // Order matters: each object's volume is scaled at the diameter reached after all
            // earlier pickups, so AttachedObjectOrder shapes the result. Props failing
            // IsAttachedToKatamari add nothing and do not change later scaling.
            foreach(var propIndex in gameplay.AttachedObjectOrder()) {
                var prop = gWork.listProp[propIndex];
                // The volume comes from a precomputed table indexed by name index, not from the
                // prop's own fields.
                var vol = PModConstants.OBJECT_PICKUP_VOLUMES[prop.u16MonoNameIdx];

                if(prop.IsAttachedToKatamari) 
                    objVols.Add(vol);
            }

            var diam = ComputeKatamariDiam(gWork.playMission, objVols.ToArray());

            return diam;
        }

        public static float ComputeKatamariDiam(DefineEnum.GAMEINFO_MIS mission, float[] objVols) {
            // Missions without an INIT_DIAM entry start at 0 cm, meaning zero volume.
            var diam = InitDiam(mission);
            var vol = DiamToVol(diam);
            var diamWithFudge = diam + FUDGE;

            for(int i=0; i < objVols.Length; ++i) {
                // For MAS1 starting at 5 cm, the lookup at 5.02 cm gives multiplier 1, so the
                // first object's full volume is added. The new diameter plus FUDGE is then used to
                // scale the next object.
                vol += objVols[i] * VolDecayMultiplier(mission, diamWithFudge);
                diamWithFudge = VolToDiam(vol) + FUDGE;
            }

            // With no objects this is the start diameter plus FUDGE.
            return diamWithFudge;
        }

        /// to m^3
        public static float DiamToVol(float diam) {
            const double PI = Math.PI;
            // Divides by 100 for meters and by 2 for the radius, then takes the sphere volume. For
            // example, 10 cm gives a 0.05 m radius and about 0.0005236 m^3.
            float vol = (float)(Math.Pow(diam / 100 / 2, 3) * 4/3 * PI);
            return vol;
        }
        
        /// to cm
        public static float VolToDiam(float vol) {
            const double PI = Math.PI;
            // Inverse of DiamToVol: the cube root via power .33333333 gives the radius in meters,
            // and times 200 gives the diameter in cm. About 0.0005236 m^3 gives back about 10 cm.
            float diam = (float)(Math.Pow(vol * 3/4 / PI, .33333333) * 200);
            return diam;
        }

        public static double VolDecayMultiplier(GlobalWork gWork) {
            // Looks up the simulation's current diameter with no FUDGE added, unlike
            // ComputeKatamariDiam.
            return VolDecayMultiplier(gWork.playMission, gWork.katamariDiameter[0]);
        }

        public static float VolDecayMultiplier(DefineEnum.GAMEINFO_MIS mission, float diam) {
            var constants = DECAY_CONSTANTS[mission];

            for (int i = 0; i < constants.Length; i += 2) {
                // Returns at the first point whose diameter exceeds diam, interpolating from the
                // point before it; at the last point it extrapolates along the final segment. For
                // MAS1, 12 cm stops at (15, .5) and gives 1 + (-.5/5)*2 = 0.8, while 40 cm extends
                // (20, .2)-(30, .1) to 0.
                if (constants[i] > diam || i == constants.Length - 2) {
                    return Lerp(constants[i - 2], constants[i - 1], constants[i], constants[i + 1], diam);
                }
            }

            return -1;
        }

        private static float InitDiam(DefineEnum.GAMEINFO_MIS mission) {
            var diam = INIT_DIAM.ContainsKey(mission) ? INIT_DIAM[mission] : 0;
            return diam;
        }

        private static float Lerp(float x1, float y1, float x2, float y2, float x) {
            // Straight line through (x1, y1) and (x2, y2), evaluated at x.
            var y = y1 + (y2 - y1) / (x2 - x1) * (x - x1);
            return y;
        }
    }
}
