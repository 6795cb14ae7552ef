/*
 * Route and run tags. _1438 has an underscore because an identifier cannot start with a digit.
 */
namespace PMod.Routes
{
    public enum ROUTE_TAG
    {
        _1438,
        RBA
    }

    public enum RUN
    {
        RUN_1,
        RUN_2,
        RUN_KINTARO,
        RUN_HOLY,
        RUN_UMBRELLA
    }
}
