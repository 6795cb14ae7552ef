/*
 * Kinds of UI list: score lists, objects by route or status, and collected objects or types.
 */
namespace PMod.UI
{
    public enum LIST_TAG
    {
        BEST_SCORES,
        RECENT_SCORES,
        OBJS_BY_ROUTE,
        OBJS_BY_STATUS,
        COLLECTED_OBJS,
        COLLECTED_OBJ_TYPES,
        OBJS_BY_ROUTE_2
    }
}
