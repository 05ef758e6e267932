// Stand-in for the Revit API: only the values that ProjectParameter, its example and its tests use.
namespace Autodesk.Revit.DB
{
    public enum ParameterType
    {
        Text,
        Integer,
        Number,
        Length
    }

    public enum BuiltInCategory
    {
        INVALID,
        OST_Walls,
        OST_Doors,
        OST_Windows
    }

    public enum BuiltInParameterGroup
    {
        PG_TEXT,
        PG_DATA,
        PG_IDENTITY_DATA,
        PG_GEOMETRY
    }
}
