namespace PMod.Guide
{
    /// <summary>
    /// One step of a route guide: the hint shown until its condition is satisfied.
    /// </summary>
    public class GuideStep
    {
        public GuideHint hint;
        public GameCondition condition;
    }
}
