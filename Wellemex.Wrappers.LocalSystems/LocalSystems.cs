/*
 * Integer-backed enumerations choose a transformation's dimension, method and mode; every member
 * has an explicit value, so each name keeps a fixed integer code.
 */
namespace Wellemex.Wrappers.LocalSystems
{
    public enum TRANSFORMATION_DIMENSION : int
    {
        k2D = 0,
        k3D = 1,
        k1D = 2,
    }

    public enum TRANSFORMATION_METHOD : int
    {
        k2D_TRANSLATION = 0,
        k2D_HELMERT = 1,
        k2D_AFFINE = 2,
        k2D_PROJECTIVE = 3,
        k3D_TRANSLATION = 4,
        k3D_HELMERT = 5,
        /// <summary>
        /// No member takes the value 6, so casting 6 gives an unnamed method value.
        /// </summary>
        k2D1D_HELMERT_DISPL = 7,
        k2D1D_HELMERT_DISPL_SLOPES = 8,
        k3D_BURSAWOLF = 9,
        k2D_TRANSLATION_ROTATION = 10,
        k3D_TRANSLATION_ROTATION = 11,
        k3D_TRANSFORMATION_2POINTS = 12,
    }

    public enum TRANSFORMATION_MODE : int
    {
        kByPoints = 0,
        kByParameters = 1,
    }
}
