/*
 * Resets the password of an active administrator account in a SQL Server database through a single
 * Windows Forms dialog. The user enters server and database details and picks Windows or SQL
 * Server authentication, and Button2 tests the connection with ConectarDb and fills the grid
 * through ListarAdministradores. Selecting a row enables the new-password box. Button1 then
 * validates, asks for confirmation and writes the hashed password through ActualizarUsuario. The
 * static connection string built by ConectarDb is the shared state every query depends on, so a
 * successful ConectarDb call must come before listing or updating.
 */
namespace ReiniciarClave
{
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;
    using Microsoft.VisualBasic.FileIO;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// The form keeps all of its working state in its controls, plus the static connection string.
    /// Event handlers are bound by the control property setters further down rather than inside
    /// InitializeComponent.
    /// </summary>
    [DesignerGenerated]
    public class Principal : Form
    {
        /// <summary>
        /// Runs once per type, before any instance exists, so the shared weak-reference list is
        /// ready before the first constructor adds to it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        static Principal()
        {
            Principal._ENCList = new List<WeakReference>();
        }

        /// <summary>
        /// The order matters here: the Load subscription is made first, then the instance is
        /// recorded, then InitializeComponent creates the controls, and assigning each control to
        /// its property wires that control's handlers.
        /// </summary>
        [DebuggerNonUserCode]
        public Principal()
        {
            this.Load += new EventHandler(this.MainFormLoad);
            // The list is static and shared by every instance, so additions are serialized. Weak
            // references let a closed form be collected even though it is still listed.
            lock (Principal._ENCList)
            {
                Principal._ENCList.Add(new WeakReference(this));
            }
            this.InitializeComponent();
        }

        /// <summary>
        /// Writes the hashed contents of TextBox5 as the new password for one user row. It returns
        /// true when the statement runs without an exception. On any exception it shows the message
        /// and returns false, and the caller then stops before switching Button1 to exit mode.
        /// </summary>
        private bool ActualizarUsuario(string idUsuario, string login)
        {
            // Besides the password, the statement sets the flag column to 1, moves the last-change
            // date thirty months before the server's current time and sets the expiry value to 30,
            // all for the single IdUsuario passed in.
            string query = "UPDATE Usuario SET Password = @Contrasena, debeCambiarPassword = 1, " +
                          " fechaUltimoCambioPassword = DateAdd(month, -30, GetDate()), VencimientoPassword = 30 " +
                          "WHERE IdUsuario = @idUsuario";
            
            using (SqlConnection tCnn = new SqlConnection(cadenaConexion))
            {
                SqlCommand tCmd = new SqlCommand(query, tCnn);
                tCmd.CommandType = CommandType.Text;
                // The login is the salt, so the stored value depends on both the typed password
                // and the row's login. The same password for two users gives different hashes.
                tCmd.Parameters.AddWithValue("@Contrasena", this.Criptografiar(this.TextBox5.Text.Trim(), login));
                tCmd.Parameters.AddWithValue("@idUsuario", idUsuario);

                try
                {
                    tCnn.Open();
                    // ExecuteScalar is only used to run the UPDATE, and its returned value is
                    // discarded.
                    tCmd.ExecuteScalar();
                    return true;
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Interaction.MsgBox("Se presentó un error con el mensaje: " + ex.Message, MsgBoxStyle.OkOnly, "Alvozo Ltda.");
                    ProjectData.ClearProjectError();
                    return false;
                }
                finally
                {
                    // Closing here as well as at the end of the using block is harmless, because
                    // closing a closed SqlConnection does nothing.
                    tCnn.Close();
                }
            }
        }

        /// <summary>
        /// Runs before any update. It rebuilds and re-tests the connection from the current field
        /// values, then requires the trimmed new password to hold at least one letter and one
        /// digit.
        /// </summary>
        private bool ValidarDatos()
        {
            // Calling ConectarDb here means edits made to the connection fields after listing take
            // effect. It also means a failed test leaves the shared connection string cleared.
            if (!this.ConectarDb())
            {
                Interaction.MsgBox("No se pudo establecer una conexión con la base de datos." + "\r\n" + 
                                 "Por favor, verifique los parámetros de conexión e intente nuevamente.", MsgBoxStyle.Critical, "Alvozo Ltda.");
                // Button1 stays disabled until a grid selection change enables it again.
                this.Button1.Enabled = false;
                return false;
            }

            // Validar que la contraseña contenga al menos un número y una letra
            string password = this.TextBox5.Text.Trim();
            bool contieneNumeros = false;
            bool contieneLetras = false;
            
            // Worked example with "abc1": 'a' sets the letter flag, '1' sets the digit flag and
            // the loop breaks. With "1abc" the digit is seen first with no letter yet, so the loop
            // runs to the end and still passes. With "123456" the letter flag stays false and the
            // check fails.
            foreach (char c in password)
            {
                if (char.IsLetter(c))
                    contieneLetras = true;
                // A single character parses as an int only if it is a digit the parser accepts.
                // For example '7' passes and 'x' or '-' do not.
                if (int.TryParse(Conversions.ToString(c), out _))
                {
                    contieneNumeros = true;
                    if (contieneLetras) break;
                }
            }

            if (!contieneNumeros || !contieneLetras)
            {
                Interaction.MsgBox("La contraseña debe consistir de una combinación entre números y letras." + "\r\n" +
                                 "Por favor, modifique la contraseña.", MsgBoxStyle.Critical, "Alvozo Ltda.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Button1 has two modes chosen by its caption. In normal mode it runs validation,
        /// confirmation and the update. After a successful update its caption becomes "Salir", and
        /// the next click ends the application.
        /// </summary>
        public void Button1Click(object sender, EventArgs e)
        {
            if (this.Button1.Text.CompareTo("Salir") == 0)
                ProjectData.EndApp();

            if (!this.ValidarDatos()) return;

            // Answering No aborts before anything is written. Validation has already run at this
            // point, so the connection string is fresh.
            if (Interaction.MsgBox("¿Está seguro(a) de iniciar el cambio de contraseña para el usuario seleccionado?", 
                MsgBoxStyle.Question | MsgBoxStyle.YesNo, " AudiRisk...") == MsgBoxResult.No)
            {
                return;
            }

            try
            {
                string idUsuarioSeleccionado = "";
                string loginSeleccionado = "";

                // The grid allows only one selected row, so the loop takes at most one row. If no
                // row is selected, both values stay empty strings and are passed on unchanged.
                foreach (DataGridViewRow row in this.DataGridView1.SelectedRows)
                {
                    // The cells are looked up by column Name. The id comes from the hidden
                    // idUsuario column, which is filled from the query's idUsuario alias.
                    idUsuarioSeleccionado = Conversions.ToString(row.Cells["idUsuario"].Value);
                    loginSeleccionado = Conversions.ToString(row.Cells["login"].Value);
                }

                // A failed update already reported its own error, so this path just returns and
                // leaves Button1 in its normal mode.
                if (!this.ActualizarUsuario(idUsuarioSeleccionado, loginSeleccionado)) return;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Interaction.MsgBox("Se presentó un error con el mensaje del servidor: " + ex.Message, MsgBoxStyle.OkOnly, "Alvozo Ltda.");
                ProjectData.ClearProjectError();
                return;
            }

            // Switching the caption puts Button1 into exit mode for its next click.
            this.Button1.Text = "Salir";
            Interaction.MsgBox("Configuración finalizada", MsgBoxStyle.Information, "Alvozo Ltda.");
            this.Button1.Enabled = true;
        }

        /// <summary>
        /// Selecting index 0 raises SelectedIndexChanged. That keeps the SQL login fields disabled
        /// and makes ConectarDb use Windows authentication by default.
        /// </summary>
        public void MainFormLoad(object sender, EventArgs e)
        {
            this.ComboBox1.SelectedIndex = 0;
        }

        /// <summary>
        /// Looks recursively under the Program Files folder's Adobe subfolder for the reader
        /// executable. It then starts that executable with the help PDF from the application's
        /// startup folder.
        /// </summary>
        private void Button7_Click(object sender, EventArgs e)
        {
            string file = "";

            try
            {
                // A missing folder, missing permission or other failure during the search lands in
                // the catch block with the explanatory message.
                foreach (string encontrado in My.MyProject.Computer.FileSystem.GetFiles(
                    My.MyProject.Computer.FileSystem.SpecialDirectories.ProgramFiles + @"\Adobe\", 
                    SearchOption.SearchAllSubDirectories, 
                    "AcroRd32.exe"))
                {
                    file = encontrado;
                    // Stops at the first match. If nothing matches, file stays empty and the
                    // launch below is attempted with an empty program path.
                    if (file != "")
                    {
                        break;
                    }
                }

                // Both paths are wrapped in quotes so folders containing spaces survive. Passing
                // false with a timeout of -1 returns immediately without waiting for the reader to
                // exit.
                Interaction.Shell("\"" + file + "\" \"" + Application.StartupPath + @"\Ayuda para ejecutar reinicio de constraseña.pdf" + "\"", AppWinStyle.NormalFocus, false, -1);
            }
            catch (Exception ex)
            {
                // Any exception from the search or the launch ends here. The message shows the
                // startup folder so the user can open the PDF by hand.
                ProjectData.SetProjectError(ex);
                Interaction.MsgBox("No se encuentra el lector de archivos de Acrobat Reader o no tiene permiso para ejecutar el programa." + "\r\n" +
                                 "Intente abrir el archivo 'Ayuda para correr el script de actualización.pdf', que se encuentra en la misma ruta de éste archivo, " +
                                 "en la carpeta '" + Application.StartupPath + "'");
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Index 1 is the SQL Server authentication item, so only that choice enables the user and
        /// password fields and their labels. Index 0 disables all four.
        /// </summary>
        private void ComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.TextBox3.Enabled = this.ComboBox1.SelectedIndex == 1;
            this.TextBox4.Enabled = this.ComboBox1.SelectedIndex == 1;
            this.Label3.Enabled = this.ComboBox1.SelectedIndex == 1;
            this.Label4.Enabled = this.ComboBox1.SelectedIndex == 1;
        }

        /// <summary>
        /// Builds the shared connection string from the form fields for the selected authentication
        /// mode. It then opens and closes a trial connection and returns whether the open
        /// succeeded. Every other query reads the string it leaves behind.
        /// </summary>
        private bool ConectarDb()
        {
            if (this.ComboBox1.SelectedIndex == 0)
            {
                // Index 0 uses integrated Windows security, so the user and password boxes are
                // ignored.
                cadenaConexion = new SqlConnectionStringBuilder { DataSource = this.TextBox1.Text.Trim(), InitialCatalog =
                               this.TextBox2.Text.Trim(), PersistSecurityInfo = false, IntegratedSecurity = true }.ConnectionString;
            }
            else
            {
                // Any other index puts the trimmed SQL login and password from TextBox3 and
                // TextBox4 into the connection string.
                cadenaConexion = new SqlConnectionStringBuilder { DataSource = this.TextBox1.Text.Trim(), InitialCatalog =
                               this.TextBox2.Text.Trim(), UserID = this.TextBox3.Text.Trim(), Password =
                               this.TextBox4.Text.Trim() }.ConnectionString;
            }

            // The trial connection exists only to prove the string works. It is closed as soon as
            // it reports Open.
            SqlConnection tCnn = new SqlConnection(Principal.cadenaConexion);
            bool conectado = false;

            try
            {
                tCnn.Open();
                if (tCnn.State == ConnectionState.Open)
                {
                    tCnn.Close();
                    conectado = true;
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                // On any exception the shared string is cleared and false is returned, so later
                // queries cannot reuse settings that failed.
                Principal.cadenaConexion = "";
                conectado = false;
                ProjectData.ClearProjectError();
            }

            return conectado;
        }

        /// <summary>
        /// Loads active administrators into DataSet1 and binds the grid to the first table. The
        /// profile rule depends on which radio button is checked.
        /// </summary>
        private void ListarAdministradores()
        {
            string query = "SELECT Usuario.idUsuario, Usuario.login, Usuario.nombreUsuario + ' ' + Usuario.apellidoUsuario AS Persona " +
                          " FROM Usuario ";
            
            // With RadioButton1 checked, users qualify through the UsuarioEstudio link table to
            // the profile coded PERFIL_AUD_ADMINISTRADOR. Otherwise the user's own idPerfil must
            // match the profile coded PERFIL_ADMINISTRADOR_GENERAL. Both branches also require
            // activo = 1.
            if (this.RadioButton1.Checked)
                query += " INNER JOIN UsuarioEstudio ON UsuarioEstudio.idUsuario = Usuario.idUsuario " +
                        "WHERE Usuario.activo = 1 AND UsuarioEstudio.idPerfil = " +
                        "(SELECT Perfil.idPerfil FROM Perfil INNER JOIN DescripcionModificada " +
                        "ON Perfil.idDescripcionPerfil = DescripcionModificada.idDescripcion WHERE DescripcionModificada.codigo = 'PERFIL_AUD_ADMINISTRADOR') ";
            else
                query += "WHERE Usuario.activo = 1 AND Usuario.idPerfil = " +
                        "(SELECT Perfil.idPerfil FROM Perfil INNER JOIN DescripcionModificada " +
                        "ON Perfil.idDescripcionPerfil = DescripcionModificada.idDescripcion WHERE DescripcionModificada.codigo = 'PERFIL_ADMINISTRADOR_GENERAL') ";

            SqlConnection tCnn = new SqlConnection(cadenaConexion);
            try
            {
                // The adapter is built from the connection string, so Fill opens and closes its
                // own connection.
                SqlDataAdapter sda = new SqlDataAdapter(query, cadenaConexion);
                // Fill adds rows into DataSet1. Button2 clears the tables beforehand so that
                // repeated loads do not pile up rows.
                sda.Fill(this.DataSet1);
                this.DataGridView1.AutoGenerateColumns = false;
                // With AutoGenerateColumns off, only the three designer columns appear. They bind
                // by DataPropertyName to the login, Persona and idUsuario names returned by the
                // query.
                this.DataGridView1.DataSource = this.DataSet1.Tables[0];
                this.DataGridView1.Refresh();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Interaction.MsgBox("Se presentó un error con el mensaje del servidor: " + ex.Message, MsgBoxStyle.OkOnly, "Alvozo Ltda.");
                ProjectData.ClearProjectError();
            }
            finally
            {
                tCnn.Close();
            }
        }

        /// <summary>
        /// Re-tests the connection before every listing. On success it empties the DataSet so the
        /// new results replace the old ones instead of merging with them.
        /// </summary>
        private void Button2_Click(object sender, EventArgs e)
        {
            if (this.ConectarDb())
            {
                this.DataSet1.Tables.Clear();
                this.DataGridView1.Refresh();
                this.ListarAdministradores();
            }
            else
            {
                Interaction.MsgBox("No se pudo establecer una conexión con la base de datos." + "\r\n" +
                                 "Por favor, verifique los parámetros de conexión e intente nuevamente.", MsgBoxStyle.Critical, "Alvozo Ltda.");
            }
        }

        /// <summary>
        /// Enables the password box and Button1 once a selected row has a non-empty value in its
        /// second cell. Nothing here disables them again.
        /// </summary>
        private void DataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            if (this.DataGridView1.SelectedRows.Count > 0)
                if (Operators.ConditionalCompareObjectNotEqual(this.DataGridView1.SelectedRows[0].Cells[1].Value, "", false))
                {
                    this.Button1.Enabled = true;
                    this.TextBox5.Enabled = true;
                }
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of cadena followed by sal with MD5 and returns Base64 text. For
        /// example, a password of "clave1" with a login of "admin" hashes the string "clave1admin".
        /// </summary>
        private string Criptografiar(string cadena, string sal)
        {
            MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] inArray = provider.ComputeHash(encoding.GetBytes(cadena + sal));
            // MD5 always yields 16 bytes, so the Base64 result is always 24 characters long.
            return Convert.ToBase64String(inArray);
        }

        private void Label1_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Releases designer components only on an explicit dispose. The base Form cleanup runs in
        /// finally, so it still happens if a component throws.
        /// </summary>
        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && (this.components != null))
                {
                    this.components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Creates and lays out every control, with layout suspended until all properties are set.
        /// The combo items are added in this order: index 0 is Windows and index 1 is SQL Server,
        /// which is the order ConectarDb relies on. Both password boxes are masked and start
        /// disabled. RadioButton1 starts checked. The grid is single-row, full-row select,
        /// read-only, with its three columns predefined.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Principal));
            DataGridViewCellStyle style = new DataGridViewCellStyle();
            this.Button1 = new Button();
            this.Label1 = new Label();
            this.Button7 = new Button();
            this.Label2 = new Label();
            this.ComboBox1 = new ComboBox();
            this.panel2 = new Panel();
            this.TextBox4 = new TextBox();
            this.Label4 = new Label();
            this.TextBox1 = new TextBox();
            this.TextBox3 = new TextBox();
            this.Label3 = new Label();
            this.TextBox2 = new TextBox();
            this.label5 = new Label();
            this.groupBox1 = new GroupBox();
            this.Button2 = new Button();
            this.label6 = new Label();
            this.TextBox5 = new TextBox();
            this.GroupBox2 = new GroupBox();
            this.DataGridView1 = new DataGridView();
            this.login = new DataGridViewTextBoxColumn();
            this.Persona = new DataGridViewTextBoxColumn();
            this.idUsuario = new DataGridViewTextBoxColumn();
            this.DataSet1 = new DataSet();
            this.Label7 = new Label();
            this.GroupBox3 = new GroupBox();
            this.RadioButton2 = new RadioButton();
            this.RadioButton1 = new RadioButton();
            this.groupBox1.SuspendLayout();
            this.GroupBox2.SuspendLayout();
            ((ISupportInitialize)this.DataGridView1).BeginInit();
            ((ISupportInitialize)this.DataSet1).BeginInit();
            this.GroupBox3.SuspendLayout();
            base.SuspendLayout();
            this.Button1.BackgroundImage = (Image)resources.GetObject("Button1.BackgroundImage");
            this.Button1.BackgroundImageLayout = ImageLayout.None;
            this.Button1.Location = new Point(0x221, 0x11f);
            this.Button1.Name = "Button1";
            this.Button1.Size = new Size(0x74, 0x19);
            this.Button1.TabIndex = 0x2f;
            this.Button1.Text = "Activar usuario";
            this.Button1.UseVisualStyleBackColor = true;
            this.Label1.Font = new Font("Microsoft Sans Serif", 11f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.Label1.Location = new Point(0x7c, 2);
            this.Label1.Name = "Label1";
            this.Label1.Size = new Size(0x1da, 0x30);
            this.Label1.TabIndex = 50;
            this.Label1.Text = "REESTABLECIMIENTO DE LA CONTRASEÑA DE ADMINISTRADOR PARA LAS APLICACIONES ALVOZO";
            this.Label1.TextAlign = ContentAlignment.MiddleCenter;
            this.Button7.BackgroundImage = (Image)resources.GetObject("Button7.BackgroundImage");
            this.Button7.BackgroundImageLayout = ImageLayout.None;
            this.Button7.ImageAlign = ContentAlignment.MiddleLeft;
            this.Button7.Location = new Point(0x1a8, 0x11f);
            this.Button7.Name = "Button7";
            this.Button7.Size = new Size(0x73, 0x19);
            this.Button7.TabIndex = 0x2e;
            this.Button7.Text = "Ayuda";
            this.Button7.UseVisualStyleBackColor = true;
            this.Label2.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Label2.ForeColor = Color.Black;
            this.Label2.Location = new Point(12, 0x5d);
            this.Label2.Name = "Label2";
            this.Label2.Size = new Size(0x76, 0x15);
            this.Label2.TabIndex = 0x10;
            this.Label2.Text = "Autenticación :";
            this.Label2.TextAlign = ContentAlignment.MiddleRight;
            this.ComboBox1.BackColor = Color.WhiteSmoke;
            this.ComboBox1.Items.AddRange(new object[] { "Autenticación Windows", "Autenticación SQL Server" });
            this.ComboBox1.Location = new Point(0x88, 0x5c);
            this.ComboBox1.MaxDropDownItems = 2;
            this.ComboBox1.Name = "ComboBox1";
            this.ComboBox1.Size = new Size(0xa4, 0x15);
            this.ComboBox1.TabIndex = 2;
            this.panel2.BackgroundImage = (Image)resources.GetObject("panel2.BackgroundImage");
            this.panel2.BackgroundImageLayout = ImageLayout.Stretch;
            this.panel2.Location = new Point(2, 2);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(0x42, 0x30);
            this.panel2.TabIndex = 0x30;
            this.TextBox4.BackColor = Color.WhiteSmoke;
            this.TextBox4.Enabled = false;
            this.TextBox4.Location = new Point(0x88, 0x9d);
            this.TextBox4.MaxLength = 30;
            this.TextBox4.Name = "TextBox4";
            this.TextBox4.PasswordChar = '*';
            this.TextBox4.Size = new Size(0xa4, 20);
            this.TextBox4.TabIndex = 4;
            this.TextBox4.Text = "PASSWORD_PLACEHOLDER";
            this.Label4.Enabled = false;
            this.Label4.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Label4.ForeColor = Color.Black;
            this.Label4.Location = new Point(12, 0x9f);
            this.Label4.Name = "Label4";
            this.Label4.Size = new Size(0x76, 0x15);
            this.Label4.TabIndex = 12;
            this.Label4.Text = "Contraseña :";
            this.Label4.TextAlign = ContentAlignment.MiddleRight;
            this.TextBox1.BackColor = Color.WhiteSmoke;
            this.TextBox1.Location = new Point(0x88, 0x1c);
            this.TextBox1.Name = "TextBox1";
            this.TextBox1.Size = new Size(0xa4, 20);
            this.TextBox1.TabIndex = 0;
            this.TextBox1.Text = @"localhost\SQLEXPRESS";
            this.TextBox3.BackColor = Color.WhiteSmoke;
            this.TextBox3.Enabled = false;
            this.TextBox3.Location = new Point(0x88, 0x7d);
            this.TextBox3.Name = "TextBox3";
            this.TextBox3.Size = new Size(0xa4, 20);
            this.TextBox3.TabIndex = 3;
            this.TextBox3.Text = "alvozo";
            this.Label3.Enabled = false;
            this.Label3.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Label3.ForeColor = Color.Black;
            this.Label3.Location = new Point(12, 0x7e);
            this.Label3.Name = "Label3";
            this.Label3.Size = new Size(0x76, 0x15);
            this.Label3.TabIndex = 10;
            this.Label3.Text = "Usuario :";
            this.Label3.TextAlign = ContentAlignment.MiddleRight;
            this.TextBox2.BackColor = Color.WhiteSmoke;
            this.TextBox2.Location = new Point(0x88, 60);
            this.TextBox2.Name = "TextBox2";
            this.TextBox2.Size = new Size(0xa4, 20);
            this.TextBox2.TabIndex = 1;
            this.TextBox2.Text = "AudiRisk";
            this.label5.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label5.ForeColor = Color.Black;
            this.label5.Location = new Point(12, 0x1b);
            this.label5.Name = "label5";
            this.label5.Size = new Size(0x76, 0x15);
            this.label5.TabIndex = 2;
            this.label5.Text = "Nombre del Servidor :";
            this.label5.TextAlign = ContentAlignment.MiddleRight;
            this.groupBox1.Controls.Add(this.Button2);
            this.groupBox1.Controls.Add(this.Label2);
            this.groupBox1.Controls.Add(this.ComboBox1);
            this.groupBox1.Controls.Add(this.TextBox4);
            this.groupBox1.Controls.Add(this.Label4);
            this.groupBox1.Controls.Add(this.TextBox3);
            this.groupBox1.Controls.Add(this.Label3);
            this.groupBox1.Controls.Add(this.TextBox1);
            this.groupBox1.Controls.Add(this.TextBox2);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.ForeColor = Color.Blue;
            this.groupBox1.Location = new Point(5, 0x38);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(310, 0xdf);
            this.groupBox1.TabIndex = 0x31;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Información de conexión con  SQL Server ...";
            this.Button2.BackgroundImageLayout = ImageLayout.None;
            this.Button2.ForeColor = Color.Black;
            this.Button2.Location = new Point(0xb6, 0xba);
            this.Button2.Name = "Button2";
            this.Button2.Size = new Size(0x76, 0x19);
            this.Button2.TabIndex = 0x3a;
            this.Button2.Text = "Conectar";
            this.Button2.UseVisualStyleBackColor = true;
            this.label6.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label6.ForeColor = Color.Black;
            this.label6.Location = new Point(12, 60);
            this.label6.Name = "label6";
            this.label6.Size = new Size(0x76, 0x15);
            this.label6.TabIndex = 5;
            this.label6.Text = "Base de datos :";
            this.label6.TextAlign = ContentAlignment.MiddleRight;
            this.TextBox5.BackColor = Color.WhiteSmoke;
            this.TextBox5.Enabled = false;
            this.TextBox5.Location = new Point(0x87, 0x97);
            this.TextBox5.MaxLength = 30;
            this.TextBox5.Name = "TextBox5";
            this.TextBox5.PasswordChar = '*';
            this.TextBox5.Size = new Size(0xaf, 20);
            this.TextBox5.TabIndex = 0x38;
            this.TextBox5.Text = "PASSWORD_PLACEHOLDER";
            this.GroupBox2.Controls.Add(this.DataGridView1);
            this.GroupBox2.Controls.Add(this.TextBox5);
            this.GroupBox2.Controls.Add(this.Label7);
            this.GroupBox2.ForeColor = Color.Blue;
            this.GroupBox2.Location = new Point(0x141, 0x65);
            this.GroupBox2.Name = "GroupBox2";
            this.GroupBox2.Size = new Size(340, 0xb1);
            this.GroupBox2.TabIndex = 0x37;
            this.GroupBox2.TabStop = false;
            this.GroupBox2.Text = "Usuarios administradores activos ...";
            this.DataGridView1.AllowUserToAddRows = false;
            this.DataGridView1.AllowUserToDeleteRows = false;
            this.DataGridView1.AllowUserToOrderColumns = true;
            style.BackColor = Color.FromArgb(0xe0, 0xe0, 0xe0);
            this.DataGridView1.AlternatingRowsDefaultCellStyle = style;
            this.DataGridView1.AutoGenerateColumns = false;
            this.DataGridView1.BorderStyle = BorderStyle.Fixed3D;
            this.DataGridView1.CellBorderStyle = DataGridViewCellBorderStyle.None;
            this.DataGridView1.Columns.AddRange(new DataGridViewColumn[] { this.login, this.Persona, this.idUsuario });
            this.DataGridView1.DataSource = this.DataSet1;
            this.DataGridView1.Location = new Point(9, 0x14);
            this.DataGridView1.MultiSelect = false;
            this.DataGridView1.Name = "DataGridView1";
            this.DataGridView1.ReadOnly = true;
            this.DataGridView1.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Sunken;
            this.DataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.DataGridView1.Size = new Size(0x144, 0x7d);
            this.DataGridView1.TabIndex = 0x39;
            this.DataGridView1.VirtualMode = true;
            this.login.DataPropertyName = "login";
            this.login.Frozen = true;
            this.login.HeaderText = "Usuario";
            this.login.Name = "login";
            this.login.ReadOnly = true;
            this.Persona.DataPropertyName = "Persona";
            this.Persona.Frozen = true;
            this.Persona.HeaderText = "Nombre Usuario";
            this.Persona.Name = "Persona";
            this.Persona.ReadOnly = true;
            this.Persona.Width = 150;
            this.idUsuario.DataPropertyName = "idUsuario";
            this.idUsuario.Frozen = true;
            this.idUsuario.HeaderText = "";
            this.idUsuario.Name = "idUsuario";
            this.idUsuario.ReadOnly = true;
            this.idUsuario.Visible = false;
            this.DataSet1.DataSetName = "dsUsuario";
            this.Label7.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Label7.ForeColor = Color.Black;
            this.Label7.Location = new Point(20, 0x99);
            this.Label7.Name = "Label7";
            this.Label7.Size = new Size(0x6d, 0x15);
            this.Label7.TabIndex = 0x37;
            this.Label7.Text = "Nueva Contraseña :";
            this.Label7.TextAlign = ContentAlignment.MiddleRight;
            this.GroupBox3.Controls.Add(this.RadioButton2);
            this.GroupBox3.Controls.Add(this.RadioButton1);
            this.GroupBox3.ForeColor = Color.Blue;
            this.GroupBox3.Location = new Point(0x141, 0x38);
            this.GroupBox3.Name = "GroupBox3";
            this.GroupBox3.Size = new Size(0x14d, 0x27);
            this.GroupBox3.TabIndex = 0x38;
            this.GroupBox3.TabStop = false;
            this.GroupBox3.Text = "Nombre de la aplicación ";
            this.RadioButton2.AutoSize = true;
            this.RadioButton2.ForeColor = Color.Black;
            this.RadioButton2.Location = new Point(0xd6, 0x10);
            this.RadioButton2.Name = "RadioButton2";
            this.RadioButton2.Size = new Size(0x4f, 0x11);
            this.RadioButton2.TabIndex = 1;
            this.RadioButton2.Text = "ControlRisk";
            this.RadioButton2.UseVisualStyleBackColor = true;
            this.RadioButton1.AutoSize = true;
            this.RadioButton1.Checked = true;
            this.RadioButton1.ForeColor = Color.Black;
            this.RadioButton1.Location = new Point(0x73, 0x10);
            this.RadioButton1.Name = "RadioButton1";
            this.RadioButton1.Size = new Size(0x43, 0x11);
            this.RadioButton1.TabIndex = 0;
            this.RadioButton1.TabStop = true;
            this.RadioButton1.Text = "AudiRisk";
            this.RadioButton1.UseVisualStyleBackColor = true;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x297, 0x141);
            base.Controls.Add(this.GroupBox3);
            base.Controls.Add(this.GroupBox2);
            base.Controls.Add(this.Button1);
            base.Controls.Add(this.Label1);
            base.Controls.Add(this.Button7);
            base.Controls.Add(this.panel2);
            base.Controls.Add(this.groupBox1);
            base.Name = "Principal";
            this.Text = "Alvozo Ltda";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.GroupBox2.ResumeLayout(false);
            this.GroupBox2.PerformLayout();
            ((ISupportInitialize)this.DataGridView1).EndInit();
            ((ISupportInitialize)this.DataSet1).EndInit();
            this.GroupBox3.ResumeLayout(false);
            this.GroupBox3.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Controls that raise events use this setter pattern. The old control's handler is removed
        /// before the field changes and added to the new one afterwards, so the handler always
        /// follows whichever control is currently assigned. The setter is synchronized on the
        /// instance.
        /// </summary>
        internal virtual Button Button1
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Button1;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler handler = new EventHandler(this.Button1Click);
                // Without this removal, a replaced control would keep calling Button1Click.
                if (this._Button1 != null)
                {
                    this._Button1.Click -= handler;
                }
                this._Button1 = value;
                if (this._Button1 != null)
                {
                    this._Button1.Click += handler;
                }
            }
        }

        internal virtual Label Label1
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Label1;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler handler = new EventHandler(this.Label1_Click);
                if (this._Label1 != null)
                {
                    this._Label1.Click -= handler;
                }
                this._Label1 = value;
                if (this._Label1 != null)
                {
                    this._Label1.Click += handler;
                }
            }
        }

        internal virtual Button Button7
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Button7;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler handler = new EventHandler(this.Button7_Click);
                if (this._Button7 != null)
                {
                    this._Button7.Click -= handler;
                }
                this._Button7 = value;
                if (this._Button7 != null)
                {
                    this._Button7.Click += handler;
                }
            }
        }

        /// <summary>
        /// Controls with no handlers use a plain synchronized setter that only stores the value.
        /// </summary>
        private Label Label2
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Label2;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._Label2 = value;
            }
        }

        internal virtual ComboBox ComboBox1
        {
            [DebuggerNonUserCode]
            get
            {
                return this._ComboBox1;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler handler = new EventHandler(this.ComboBox1_SelectedIndexChanged);
                if (this._ComboBox1 != null)
                {
                    this._ComboBox1.SelectedIndexChanged -= handler;
                }
                this._ComboBox1 = value;
                if (this._ComboBox1 != null)
                {
                    this._ComboBox1.SelectedIndexChanged += handler;
                }
            }
        }

        private Panel panel2
        {
            [DebuggerNonUserCode]
            get
            {
                return this._panel2;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._panel2 = value;
            }
        }

        private TextBox TextBox4
        {
            [DebuggerNonUserCode]
            get
            {
                return this._TextBox4;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._TextBox4 = value;
            }
        }

        private Label Label4
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Label4;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._Label4 = value;
            }
        }

        private TextBox TextBox1
        {
            [DebuggerNonUserCode]
            get
            {
                return this._TextBox1;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._TextBox1 = value;
            }
        }

        private TextBox TextBox3
        {
            [DebuggerNonUserCode]
            get
            {
                return this._TextBox3;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._TextBox3 = value;
            }
        }

        private Label Label3
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Label3;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._Label3 = value;
            }
        }

        private TextBox TextBox2
        {
            [DebuggerNonUserCode]
            get
            {
                return this._TextBox2;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._TextBox2 = value;
            }
        }

        private Label label5
        {
            [DebuggerNonUserCode]
            get
            {
                return this._label5;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._label5 = value;
            }
        }

        private GroupBox groupBox1
        {
            [DebuggerNonUserCode]
            get
            {
                return this._groupBox1;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._groupBox1 = value;
            }
        }

        private Label label6
        {
            [DebuggerNonUserCode]
            get
            {
                return this._label6;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._label6 = value;
            }
        }

        private GroupBox GroupBox2
        {
            [DebuggerNonUserCode]
            get
            {
                return this._GroupBox2;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._GroupBox2 = value;
            }
        }

        private TextBox TextBox5
        {
            [DebuggerNonUserCode]
            get
            {
                return this._TextBox5;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._TextBox5 = value;
            }
        }

        private Label Label7
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Label7;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._Label7 = value;
            }
        }

        internal virtual Button Button2
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Button2;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler handler = new EventHandler(this.Button2_Click);
                if (this._Button2 != null)
                {
                    this._Button2.Click -= handler;
                }
                this._Button2 = value;
                if (this._Button2 != null)
                {
                    this._Button2.Click += handler;
                }
            }
        }

        /// <summary>
        /// The SelectionChanged handler follows the grid instance the same way the button handlers
        /// do. That handler is what enables the password entry.
        /// </summary>
        internal virtual DataGridView DataGridView1
        {
            [DebuggerNonUserCode]
            get
            {
                return this._DataGridView1;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler handler = new EventHandler(this.DataGridView1_SelectionChanged);
                if (this._DataGridView1 != null)
                {
                    this._DataGridView1.SelectionChanged -= handler;
                }
                this._DataGridView1 = value;
                if (this._DataGridView1 != null)
                {
                    this._DataGridView1.SelectionChanged += handler;
                }
            }
        }

        internal virtual DataSet DataSet1
        {
            [DebuggerNonUserCode]
            get
            {
                return this._DataSet1;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._DataSet1 = value;
            }
        }

        internal virtual DataGridViewTextBoxColumn login
        {
            [DebuggerNonUserCode]
            get
            {
                return this._login;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._login = value;
            }
        }

        internal virtual DataGridViewTextBoxColumn Persona
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Persona;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._Persona = value;
            }
        }

        internal virtual DataGridViewTextBoxColumn idUsuario
        {
            [DebuggerNonUserCode]
            get
            {
                return this._idUsuario;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._idUsuario = value;
            }
        }

        internal virtual GroupBox GroupBox3
        {
            [DebuggerNonUserCode]
            get
            {
                return this._GroupBox3;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._GroupBox3 = value;
            }
        }

        internal virtual RadioButton RadioButton1
        {
            [DebuggerNonUserCode]
            get
            {
                return this._RadioButton1;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._RadioButton1 = value;
            }
        }

        internal virtual RadioButton RadioButton2
        {
            [DebuggerNonUserCode]
            get
            {
                return this._RadioButton2;
            }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                this._RadioButton2 = value;
            }
        }

        /// <summary>
        /// Backing fields for the control properties above. Code should assign through the
        /// properties so the event wiring stays in place.
        /// </summary>
        [AccessedThroughProperty("Button1")]
        private Button _Button1;
        [AccessedThroughProperty("Button2")]
        private Button _Button2;
        [AccessedThroughProperty("Button7")]
        private Button _Button7;
        [AccessedThroughProperty("ComboBox1")]
        private ComboBox _ComboBox1;
        [AccessedThroughProperty("DataGridView1")]
        private DataGridView _DataGridView1;
        [AccessedThroughProperty("DataSet1")]
        private DataSet _DataSet1;
        [AccessedThroughProperty("GroupBox2")]
        private GroupBox _GroupBox2;
        [AccessedThroughProperty("GroupBox3")]
        private GroupBox _GroupBox3;
        [AccessedThroughProperty("idUsuario")]
        private DataGridViewTextBoxColumn _idUsuario;
        [AccessedThroughProperty("Label1")]
        private Label _Label1;
        [AccessedThroughProperty("Label2")]
        private Label _Label2;
        [AccessedThroughProperty("Label3")]
        private Label _Label3;
        [AccessedThroughProperty("Label4")]
        private Label _Label4;
        [AccessedThroughProperty("Label7")]
        private Label _Label7;
        [AccessedThroughProperty("label5")]
        private Label _label5;
        [AccessedThroughProperty("label6")]
        private Label _label6;
        [AccessedThroughProperty("login")]
        private DataGridViewTextBoxColumn _login;
        [AccessedThroughProperty("panel2")]
        private Panel _panel2;
        [AccessedThroughProperty("Persona")]
        private DataGridViewTextBoxColumn _Persona;
        [AccessedThroughProperty("RadioButton1")]
        private RadioButton _RadioButton1;
        [AccessedThroughProperty("RadioButton2")]
        private RadioButton _RadioButton2;
        [AccessedThroughProperty("TextBox1")]
        private TextBox _TextBox1;
        [AccessedThroughProperty("TextBox2")]
        private TextBox _TextBox2;
        [AccessedThroughProperty("TextBox3")]
        private TextBox _TextBox3;
        [AccessedThroughProperty("TextBox4")]
        private TextBox _TextBox4;
        [AccessedThroughProperty("TextBox5")]
        private TextBox _TextBox5;
        [AccessedThroughProperty("groupBox1")]
        private GroupBox _groupBox1;
        /// <summary>
        /// Container for designer components. It is disposed in Dispose when non-null.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Shared by all instances. ConectarDb writes it and clears it on failure.
        /// ListarAdministradores and ActualizarUsuario only read it.
        /// </summary>
        public static string cadenaConexion;
        /// <summary>
        /// Created by the static constructor and appended to by every instance constructor. Entries
        /// are weak, so they never keep a form alive.
        /// </summary>
        private static List<WeakReference> _ENCList;
    }
}
