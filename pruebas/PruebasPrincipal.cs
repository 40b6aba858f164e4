/*
 * Runs end-to-end tests of the password-reset form `Principal` against a local SQL server process,
 * which a Python script starts with a throwaway data folder. `ServidorSql` is shared by every test
 * in the class, while xUnit builds a new `PruebasPrincipal`, and so a new visible form, for each
 * test. The tests drive the form by finding its controls by name and clicking buttons in code.
 * `Responder` auto-answers the modal message boxes those clicks open and collects their texts.
 * `Fila` seeds and inspects the database directly, so each test can reload users, check what the
 * form wrote, or rename a table to force a failure.
 */
namespace ReiniciarClave.Pruebas
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using Xunit;

    // Arranca el sustituto de SQL Server de stubs/ con una carpeta de datos temporal.
    public sealed class ServidorSql : IDisposable
    {
        /// <summary>
        /// The port here must match the `--puerto` argument passed to the script below, and tests
        /// that use SQL authentication type the same address and password into the form.
        /// </summary>
        public const string Cadena = "Data Source=127.0.0.1,14330; Initial Catalog=AudiRisk; User Id=alvozo; Password=Alvozo2026";
        private readonly Process proceso;
        /// <summary>
        /// Each fixture gets a unique folder under the temp path, so parallel or leftover runs
        /// never share data files.
        /// </summary>
        private readonly string datos = Path.Combine(Path.GetTempPath(), "reiniciarclave-" + Guid.NewGuid());

        public ServidorSql()
        {
            string raiz = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test output folder to the first ancestor that contains `stubs`,
            // which then becomes the script's working directory so its relative path resolves.
            while (!Directory.Exists(Path.Combine(raiz, "stubs")))
                raiz = Path.GetDirectoryName(raiz);
            this.proceso = Process.Start(new ProcessStartInfo("/usr/bin/python3", "stubs/servidor_sql.py --puerto 14330 --datos \"" + this.datos + "\"")
            {
                WorkingDirectory = raiz,
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Blocks until the server prints its first line, so no test connects before the
            // process is listening.
            this.proceso.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            // The process is killed first so its data files are released before the folder is
            // deleted recursively.
            this.proceso.Kill();
            Directory.Delete(this.datos, true);
        }
    }

    /// <summary>
    /// As an `IClassFixture`, one server instance is started before the first test and disposed
    /// after the last, and all tests share its database.
    /// </summary>
    public class PruebasPrincipal : IClassFixture<ServidorSql>, IDisposable
    {
        private readonly Principal formulario = new Principal();

        public PruebasPrincipal()
        {
            this.formulario.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            this.formulario.Dispose();
        }

        private T Control<T>(string nombre) where T : Control
        {
            // Searches nested containers too; indexing `[0]` throws if no control has that name,
            // which fails the test at once.
            return (T)this.formulario.Controls.Find(nombre, true)[0];
        }

        // Ejecuta la acción respondiendo cada cuadro de mensaje que abre; devuelve sus textos.
        private static List<string> Responder(Action accion, DialogResult respuesta = DialogResult.Yes)
        {
            var mensajes = new List<string>();
            var vistos = new HashSet<Form>();
            // A Windows Forms timer ticks on the UI thread, and those ticks still fire while a
            // modal message box runs its own message loop inside `accion`.
            var reloj = new System.Windows.Forms.Timer { Interval = 50 };
            reloj.Tick += (s, e) =>
            {
                foreach (Form caja in Application.OpenForms.Cast<Form>().ToList())
                {
                    // `vistos` makes sure a box is recorded only once even if it is still open on
                    // a later tick.
                    if (caja.GetType().Name == "MessageBoxForm" && vistos.Add(caja))
                    {
                        // The message text is read from a private field by reflection, because the
                        // box exposes no public property for it.
                        mensajes.Add((string)caja.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(caja));
                        // Setting `DialogResult` on a modal form closes it, which lets the blocked
                        // `accion` continue.
                        caja.DialogResult = respuesta;
                    }
                }
            };
            reloj.Start();
            try
            {
                accion();
            }
            finally
            {
                // Stopping in `finally` keeps the timer from answering boxes opened by later code,
                // even when `accion` throws.
                reloj.Stop();
            }
            return mensajes;
        }

        // Ejecuta SQL en el servidor con los valores como @p0, @p1...; devuelve la primera fila.
        private static object[] Fila(string sql, params object[] valores)
        {
            using (var cnn = new SqlConnection(ServidorSql.Cadena))
            {
                var cmd = new SqlCommand(sql, cnn);
                for (int i = 0; i < valores.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, valores[i]);
                cnn.Open();
                using (SqlDataReader lector = cmd.ExecuteReader())
                {
                    // The array is sized to the column count, so a statement with no result set
                    // returns an empty array, and a query with no rows returns all nulls.
                    var fila = new object[lector.FieldCount];
                    if (lector.Read())
                        lector.GetValues(fila);
                    return fila;
                }
            }
        }

        // Administradores activos e inactivos de AudiRisk (perfil 1) y de ControlRisk (perfil 2).
        private static void CargarUsuarios()
        {
            // `UsuarioEstudio` rows are removed first because they refer to `Usuario`.
            Fila("DELETE FROM UsuarioEstudio; DELETE FROM Usuario");
            foreach (object[] u in new[]
            {
                new object[] { 1, "aud1", "Ana", "Díaz", 1, 1 },
                new object[] { 2, "aud2", "Bea", "Luna", 0, 1 },
                new object[] { 3, "gen1", "Carlos", "Mora", 1, 2 },
                new object[] { 4, "gen2", "Dora", "Paz", 0, 2 }
            })
            {
                Fila("INSERT INTO Usuario (idUsuario, login, nombreUsuario, apellidoUsuario, activo, idPerfil) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)", u);
                // Users 1 to 3 get a `UsuarioEstudio` row with their profile; user 4, who is also
                // inactive, gets none.
                if ((int)u[0] < 4)
                    Fila("INSERT INTO UsuarioEstudio (idUsuario, idPerfil) VALUES (@p0, @p1)", u[0], u[5]);
            }
        }

        private List<string> Conectar(bool autenticacionSql, bool controlRisk)
        {
            if (autenticacionSql)
            {
                // Index 1 selects SQL Server authentication, which enables the user and password
                // boxes, as the test at 159 checks.
                this.Control<ComboBox>("ComboBox1").SelectedIndex = 1;
                this.Control<TextBox>("TextBox1").Text = "127.0.0.1,14330";
                this.Control<TextBox>("TextBox4").Text = "Alvozo2026";
            }
            this.Control<RadioButton>(controlRisk ? "RadioButton2" : "RadioButton1").Checked = true;
            // `Button2` is the connect button; the returned list holds any messages it showed, so
            // an empty list means it connected without errors.
            return Responder(this.Control<Button>("Button2").PerformClick);
        }

        private string[] Listado()
        {
            // Each row becomes `login|Persona`, so assertions compare whole rows as single
            // strings.
            return this.Control<DataGridView>("DataGridView1").Rows.Cast<DataGridViewRow>()
                .Select(f => f.Cells["login"].Value + "|" + f.Cells["Persona"].Value).ToArray();
        }

        [Fact]
        public void ArrancaConSusRecursosYAutenticacionWindows()
        {
            Assert.True(this.formulario.Visible);
            Assert.NotNull(this.Control<Button>("Button1").BackgroundImage);
            Assert.NotNull(this.Control<Button>("Button7").BackgroundImage);
            Assert.NotNull(this.Control<Panel>("panel2").BackgroundImage);
            // Index 0, Windows authentication, is the starting choice.
            Assert.Equal(0, this.Control<ComboBox>("ComboBox1").SelectedIndex);
        }

        [Fact]
        public void LaAutenticacionSqlServerHabilitaUsuarioYContrasena()
        {
            string[] nombres = { "TextBox3", "TextBox4", "Label3", "Label4" };
            this.Control<ComboBox>("ComboBox1").SelectedIndex = 1;
            // The four controls are enabled at index 1 and disabled again at index 0.
            Assert.All(nombres, n => Assert.True(this.Control<Control>(n).Enabled));
            this.Control<ComboBox>("ComboBox1").SelectedIndex = 0;
            Assert.All(nombres, n => Assert.False(this.Control<Control>(n).Enabled));
        }

        [Fact]
        public void ListaLosAdministradoresDeAudiRiskConAutenticacionWindows()
        {
            CargarUsuarios();
            Assert.Empty(this.Conectar(false, false));
            // Of the two profile-1 users, only the active one is listed; the inactive one is
            // filtered out.
            Assert.Equal(new[] { "aud1|Ana Díaz" }, this.Listado());
        }

        [Fact]
        public void ListaLosAdministradoresDeControlRiskConAutenticacionSqlServer()
        {
            CargarUsuarios();
            Assert.Empty(this.Conectar(true, true));
            Assert.Equal(new[] { "gen1|Carlos Mora" }, this.Listado());

            // El punto y coma y el signo igual son parte de la contraseña, no de la cadena de conexión.
            this.Control<TextBox>("TextBox3").Text = "auditor";
            // The server only accepts this login if the password reaches it intact, so the list
            // repeats only when the form escapes these characters.
            this.Control<TextBox>("TextBox4").Text = "Audi;Risk=2026";
            Assert.Empty(Responder(this.Control<Button>("Button2").PerformClick));
            Assert.Equal(new[] { "gen1|Carlos Mora" }, this.Listado());
        }

        [Fact]
        public void UnServidorInalcanzableMuestraElMensajeDeConexion()
        {
            // Nothing listens on port 1, so the connect attempt fails and the form must show
            // exactly one message.
            this.Control<TextBox>("TextBox1").Text = "127.0.0.1,1";
            List<string> mensajes = Responder(this.Control<Button>("Button2").PerformClick);
            Assert.StartsWith("No se pudo establecer una conexión con la base de datos.", Assert.Single(mensajes));
        }

        [Fact]
        public void SeleccionarUnAdministradorHabilitaLaNuevaContrasena()
        {
            CargarUsuarios();
            // The new-password box stays disabled until an administrator row is selected.
            Assert.False(this.Control<TextBox>("TextBox5").Enabled);
            this.Conectar(false, false);
            DataGridView grilla = this.Control<DataGridView>("DataGridView1");
            grilla.CurrentCell = grilla.Rows[0].Cells["login"];
            Assert.True(this.Control<TextBox>("TextBox5").Enabled);
            Assert.True(this.Control<Button>("Button1").Enabled);
        }

        [Fact]
        public void ReiniciaLaContrasenaDelAdministradorSeleccionado()
        {
            CargarUsuarios();
            this.Conectar(false, false);
            DataGridView grilla = this.Control<DataGridView>("DataGridView1");
            grilla.CurrentCell = grilla.Rows[0].Cells["login"];
            this.Control<TextBox>("TextBox5").Text = "Nueva2026";

            // Si la actualización falla, la configuración no se da por finalizada.
            List<string> mensajes;
            // With `Usuario` renamed, the form's update fails; the `finally` restores the name so
            // the retry and the later queries work.
            Fila("ALTER TABLE Usuario RENAME TO UsuarioAparte");
            try
            {
                mensajes = Responder(this.Control<Button>("Button1").PerformClick);
            }
            finally
            {
                Fila("ALTER TABLE UsuarioAparte RENAME TO Usuario");
            }
            Assert.StartsWith("Se presentó un error con el mensaje: ", mensajes.Last());
            // After the failure the button still offers activation, so the user can retry.
            Assert.Equal("Activar usuario", this.Control<Button>("Button1").Text);

            mensajes = Responder(this.Control<Button>("Button1").PerformClick);

            Assert.Equal("Configuración finalizada", mensajes.Last());
            Assert.Equal("Salir", this.Control<Button>("Button1").Text);
            object[] fila = Fila("SELECT Password, debeCambiarPassword, VencimientoPassword, fechaUltimoCambioPassword FROM Usuario WHERE idUsuario = @p0", 1);
            // The stored value is the Base64 MD5 hash of the UTF-8 bytes of the new password
            // followed by the login.
            string esperada = Convert.ToBase64String(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("Nueva2026aud1")));
            Assert.Equal(esperada, fila[0]);
            Assert.Equal(1, Convert.ToInt32(fila[1]));
            Assert.Equal(30, Convert.ToInt32(fila[2]));
            // The last-change date is set 30 months back, with `VencimientoPassword` at 30.
            Assert.Equal(DateTime.Now.AddMonths(-30).Date, Convert.ToDateTime(fila[3]).Date);
            // User 3 belongs to the other profile and was not selected, so the reset must leave
            // its password null.
            Assert.Equal(DBNull.Value, Fila("SELECT Password FROM Usuario WHERE idUsuario = @p0", 3)[0]);
        }

        [Fact]
        public void UnaContrasenaSinNumerosOSinLetrasSeRechazaSinEscribir()
        {
            CargarUsuarios();
            this.Conectar(false, false);
            // The first value has only letters and the second, at 256, only digits; each must be
            // refused with a single message.
            this.Control<TextBox>("TextBox5").Text = "SinNumeros";
            List<string> mensajes = Responder(this.Control<Button>("Button1").PerformClick);

            Assert.StartsWith("La contraseña debe consistir de una combinación entre números y letras.", Assert.Single(mensajes));
            this.Control<TextBox>("TextBox5").Text = "20262026";
            mensajes = Responder(this.Control<Button>("Button1").PerformClick);
            Assert.StartsWith("La contraseña debe consistir de una combinación entre números y letras.", Assert.Single(mensajes));
            // The refusals must write nothing, so user 1's password is still null.
            Assert.Equal(DBNull.Value, Fila("SELECT Password FROM Usuario WHERE idUsuario = @p0", 1)[0]);
        }

        [Fact]
        public void AyudaAbreElPdfConElLector()
        {
            // En las pruebas la carpeta del programa es la del anfitrión de pruebas: allí va el PDF que se distribuye.
            const string abierto = "/opt/Adobe/Reader/documento_abierto.txt";
            // The form looks for the PDF under `Application.StartupPath`, so the copy from the
            // test output folder is placed there.
            string pdf = Path.Combine(Application.StartupPath, "Ayuda para ejecutar reinicio de constraseña.pdf");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileName(pdf)), pdf, true);
            // The marker file is deleted first, so a result from an earlier run cannot satisfy the
            // wait.
            File.Delete(abierto);
            try
            {
                this.Control<Button>("Button7").PerformClick();
                // Polls every 100 ms for up to about 10 seconds, until the reader's marker file
                // exists and contains `Salir`.
                for (int i = 0; i < 100 && !(File.Exists(abierto) && File.ReadAllText(abierto).Contains("Salir")); i++)
                    Thread.Sleep(100);
            }
            finally
            {
                // The copied PDF is removed even if the click or the wait throws.
                File.Delete(pdf);
            }

            string texto = File.ReadAllText(abierto);
            // The marker must begin with the full PDF path, which shows the reader was given that
            // file.
            Assert.StartsWith(pdf, texto);
            Assert.Contains("Ayuda para ejecutar el reinicio de contraseña", texto);
        }
    }
}
