namespace ReiniciarClave.My
{
    using Microsoft.VisualBasic.Devices;

    // Equivalente en C# del espacio My de Visual Basic, solo con lo que usa el formulario.
    internal static class MyProject
    {
        internal static Computer Computer { get; } = new Computer();
    }
}
