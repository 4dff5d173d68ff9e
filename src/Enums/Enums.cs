/*
 * Groups enumerations naming building kinds, action kinds and cursor appearances under one
 * namespace.
 */
namespace Enums
{
    public enum BuildingType
    {
        Farm,
        Storage,
        Tree,
        Mining
    }

    public enum ActionType
    {
        /// <summary>
        /// None is first, so it is the zero and default value of any ActionType field.
        /// </summary>
        None,
        Attack,
        Rebuild,
        Field,
        Move,
        Rock,
        Tree
    }

    public enum CursorType
    {
        Default,
        Bonus,
        Invalid
    }
}
