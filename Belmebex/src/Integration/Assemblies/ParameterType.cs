namespace Belmebex.Integration.Assemblies 
{
    // Type of value that can be bound to a Revit model element. 
    public enum ParameterType
    {
        String,
        Integer,
        Keynote,
        Material
    };
}
