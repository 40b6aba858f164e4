-- Esquema mínimo de la base de datos de las aplicaciones Alvozo:
-- solo las tablas y columnas que consultan y actualizan ListarAdministradores y ActualizarUsuario.
CREATE TABLE DescripcionModificada (
    idDescripcion INT PRIMARY KEY,
    codigo NVARCHAR(50)
);
CREATE TABLE Perfil (
    idPerfil INT PRIMARY KEY,
    idDescripcionPerfil INT
);
CREATE TABLE Usuario (
    idUsuario INT PRIMARY KEY,
    login NVARCHAR(50),
    nombreUsuario NVARCHAR(100),
    apellidoUsuario NVARCHAR(100),
    Password NVARCHAR(100),
    activo BIT,
    idPerfil INT,
    debeCambiarPassword BIT,
    fechaUltimoCambioPassword DATETIME,
    VencimientoPassword INT
);
CREATE TABLE UsuarioEstudio (
    idUsuario INT,
    idPerfil INT
);
-- Los dos perfiles de administrador que buscan las consultas del formulario.
INSERT INTO DescripcionModificada (idDescripcion, codigo) VALUES (1, 'PERFIL_AUD_ADMINISTRADOR');
INSERT INTO DescripcionModificada (idDescripcion, codigo) VALUES (2, 'PERFIL_ADMINISTRADOR_GENERAL');
INSERT INTO Perfil (idPerfil, idDescripcionPerfil) VALUES (1, 1);
INSERT INTO Perfil (idPerfil, idDescripcionPerfil) VALUES (2, 2);
