/*
 * Holds one snapshot of the noclip controls: the four movement keys, space and shift, both mouse
 * buttons, mouse movement on each axis, and scroll.
 */
namespace PMod.Gameplay.Noclip
{
    class NoclipInput
    {
        public bool w;
        public bool a;
        public bool s;
        public bool d;
        public bool space;
        public bool shift;
        public bool mouseLeft;
        public bool mouseRight;
        public float mouseSpeedX;
        public float mouseSpeedY;
        public float mouseScroll;

        /// <summary>
        /// Writes w, a, s, d as four T/F letters in that order and the two mouse buttons as two
        /// letters. With all keys held and only the left button down, it reads wasd=TTTT, mouse=TF.
        /// mouseScroll is not printed.
        /// </summary>
        public override string ToString()
        {
            string wasdStr = "";
            foreach (bool b in new bool[] { w, a, s, d })
            {
                wasdStr += b ? "T" : "F";
            }
            
            string mouseStr = "";
            mouseStr += mouseLeft ? "T" : "F";
            mouseStr += mouseRight ? "T" : "F";
            return $"wasd={wasdStr}, space={space}, shift={shift}, mouse={mouseStr}, mouseSpeed=({mouseSpeedX},{mouseSpeedY})";
        }
    }
}
