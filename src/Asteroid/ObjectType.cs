/*
 * Kinds of screen object; NotDefined is zero, the default value of an unset field.
 */
namespace Asteroid
{
    enum ObjectType
    {
        NotDefined = 0,
        Starship = 1,
        Shot = 2,
        Asteroid = 3,
        Ufo = 4,
        CurTarget = 5
    }
}
