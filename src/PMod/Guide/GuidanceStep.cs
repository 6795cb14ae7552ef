/*
 * Guide contracts for hints that show, update and hide, for conditions that report whether they
 * are satisfied, and a route's list of GuideStep values.
 */
using System.Collections.Generic;
using PMod.Routes;
using PMod.Save;

namespace PMod.Guide
{
    public interface GuideHint
    {
        void ShowHint();
        void UpdateHint();
        void HideHint();
    }

    public interface GameCondition
    {
        bool IsSatisfied();
    }

    public struct RouteGuideData
    {
        public List<GuideStep> steps;
    }
    
}
