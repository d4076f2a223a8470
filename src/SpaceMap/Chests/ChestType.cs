/*
 * The kinds of chest a level can award; Basic is the only one.
 */
namespace SpaceMap.Chests
{
    public enum ChestType { Basic }
}
