namespace ReiniciarClave
{
    using System;
    using System.Windows.Forms;

    // Punto de entrada: abre el formulario principal.
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.Run(new Principal());
        }
    }
}
