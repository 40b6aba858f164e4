-- Filas de muestra para probar el programa a mano: administradores activos e inactivos de AudiRisk
-- (perfil 1 en UsuarioEstudio) y de ControlRisk (perfil 2 en Usuario). Se cargan en cada arranque.
DELETE FROM UsuarioEstudio;
DELETE FROM Usuario;
INSERT INTO Usuario (idUsuario, login, nombreUsuario, apellidoUsuario, activo, idPerfil) VALUES (1, 'mgomez', 'María', 'Gómez', 1, NULL);
INSERT INTO Usuario (idUsuario, login, nombreUsuario, apellidoUsuario, activo, idPerfil) VALUES (2, 'jperez', 'Juan', 'Pérez', 0, NULL);
INSERT INTO Usuario (idUsuario, login, nombreUsuario, apellidoUsuario, activo, idPerfil) VALUES (3, 'lrojas', 'Luis', 'Rojas', 1, 2);
INSERT INTO Usuario (idUsuario, login, nombreUsuario, apellidoUsuario, activo, idPerfil) VALUES (4, 'acastro', 'Ana', 'Castro', 0, 2);
INSERT INTO UsuarioEstudio (idUsuario, idPerfil) VALUES (1, 1);
INSERT INTO UsuarioEstudio (idUsuario, idPerfil) VALUES (2, 1);
