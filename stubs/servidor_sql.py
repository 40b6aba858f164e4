#!/usr/bin/python3
"""Sustituto de SQL Server (no es SQL Server) para probar ReiniciarClave en esta máquina.

Habla TDS 7.4 sin cifrado con System.Data.SqlClient de Mono, responde al SQL Server Browser
(UDP 1434) por su instancia, guarda cada base de datos en un archivo SQLite y ejecuta el T-SQL
que recibe (lote o sp_executesql) traducido con sqlglot. El inicio de sesión de Windows no se
reconstruye: un inicio integrado (SSPI) se acepta como de confianza sin revisar el token.
Uso: /usr/bin/python3 stubs/servidor_sql.py [--puerto N] [--datos CARPETA] [--muestra ARCHIVO.sql]
"""
import argparse
import calendar
import datetime
import json
import os
import socket
import socketserver
import sqlite3
import struct
import threading

import sqlglot
from sqlglot import exp

AQUI = os.path.dirname(os.path.abspath(__file__))
COLACION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])
MESES = {'year': 12, 'quarter': 3, 'month': 1}
SEGUNDOS = {'week': 604800, 'day': 86400, 'hour': 3600, 'minute': 60, 'second': 1}


# --- Funciones de T-SQL que SQLite no tiene ---

def texto_fecha(f):
    return f.strftime('%Y-%m-%d %H:%M:%S.%f')[:-3]


def tsql_suma(a, b):
    if a is None or b is None:
        return None
    if isinstance(a, str) or isinstance(b, str):
        return str(a) + str(b)
    return a + b


def tsql_dateadd(unidad, n, fecha):
    if n is None or fecha is None:
        return None
    f, n, unidad = datetime.datetime.fromisoformat(str(fecha)), int(n), unidad.lower()
    if unidad in MESES:
        m = f.month - 1 + n * MESES[unidad]
        anio, mes = f.year + m // 12, m % 12 + 1
        f = f.replace(year=anio, month=mes, day=min(f.day, calendar.monthrange(anio, mes)[1]))
    else:
        f += datetime.timedelta(seconds=n * SEGUNDOS[unidad])
    return texto_fecha(f)


def traducir(arbol):
    """Pasa un árbol de sqlglot (T-SQL) a SQL de SQLite: @parámetros, +, DATEADD y GETDATE."""
    for nodo in reversed(list(arbol.find_all(exp.Column, exp.Add, exp.DateAdd, exp.CurrentTimestamp))):
        if isinstance(nodo, exp.Column) and nodo.name.startswith('@'):
            nuevo = exp.Placeholder(this=nodo.name[1:])
        elif isinstance(nodo, exp.Add):
            nuevo = exp.Anonymous(this='tsql_suma', expressions=[nodo.this, nodo.expression])
        elif isinstance(nodo, exp.DateAdd):
            nuevo = exp.Anonymous(this='tsql_dateadd', expressions=[exp.Literal.string(nodo.text('unit')), nodo.expression, nodo.this])
        elif isinstance(nodo, exp.CurrentTimestamp):
            nuevo = exp.Anonymous(this='tsql_getdate', expressions=[])
        else:
            continue
        if nodo is arbol:
            arbol = nuevo
        else:
            nodo.replace(nuevo)
    return arbol.sql(dialect='sqlite')


# --- Fichas (tokens) de TDS ---

def b_varchar(t):
    return bytes([len(t)]) + t.encode('utf-16-le')


def ficha(codigo, cuerpo):
    return bytes([codigo]) + struct.pack('<H', len(cuerpo)) + cuerpo


def done(codigo, estado, filas):
    return bytes([codigo]) + struct.pack('<HHQ', estado, 0, filas)


def error(numero, mensaje, clase=16):
    return ficha(0xAA, struct.pack('<IBBH', numero, 1, clase, len(mensaje)) + mensaje.encode('utf-16-le')
                 + b_varchar('SUSTITUTO') + b_varchar('') + struct.pack('<I', 1))


def resultado(nombres, filas):
    """COLMETADATA y ROW con los tipos tomados de los valores: int, float, nvarchar o NULL."""
    tipos, salida = [], struct.pack('<BH', 0x81, len(nombres))
    for i, nombre in enumerate(nombres):
        valores = [f[i] for f in filas if f[i] is not None]
        clases = {type(v) for v in valores}
        if clases == {int}:
            tipo = 8 if any(not -2**31 <= v < 2**31 for v in valores) else 4
            info = bytes([0x26, tipo])
        elif clases and clases <= {int, float}:
            tipo, info = 'f', bytes([0x6D, 8])
        else:
            tipo, info = 's', b'\xE7' + struct.pack('<H', 8000) + COLACION
        tipos.append(tipo)
        salida += struct.pack('<IH', 0, 1) + info + b_varchar(nombre)
    for fila in filas:
        salida += b'\xD1'
        for tipo, v in zip(tipos, fila):
            if v is None:
                salida += b'\xFF\xFF' if tipo == 's' else b'\x00'
            elif tipo == 's':
                b = str(v).encode('utf-16-le')
                salida += struct.pack('<H', len(b)) + b
            elif tipo == 'f':
                salida += b'\x08' + struct.pack('<d', v)
            else:
                salida += bytes([tipo]) + v.to_bytes(tipo, 'little', signed=True)
    return salida


# --- Bases de datos ---

class Motor:
    def __init__(self, ajustes):
        self.ajustes = ajustes
        self.bases = {b.lower(): b for b in ajustes['bases']}
        os.makedirs(ajustes['datos'], exist_ok=True)

    def ruta(self, base):
        return os.path.join(self.ajustes['datos'], self.bases[base.lower()] + '.sqlite')

    def preparar(self, muestra):
        for base in self.bases:
            if not os.path.exists(self.ruta(base)):
                self.script(base, self.ajustes['esquema'])
            if muestra:
                self.script(base, muestra)

    def script(self, base, archivo):
        with open(archivo, encoding='utf-8') as f:
            respuesta = self.ejecutar(base, f.read(), {}, False)
        if respuesta[-12] & 0x02:
            raise SystemExit('Error al ejecutar ' + archivo)

    def ejecutar(self, base, sql, parametros, procedimiento):
        """Ejecuta un lote o sp_executesql; devuelve las fichas de la respuesta."""
        partes, fallo = [], b''
        con = sqlite3.connect(self.ruta(base))
        con.create_function('tsql_suma', 2, tsql_suma)
        con.create_function('tsql_dateadd', 3, tsql_dateadd)
        con.create_function('tsql_getdate', 0, lambda: texto_fecha(datetime.datetime.now()))
        try:
            for arbol in sqlglot.parse(sql, read='tsql'):
                if arbol is None:
                    continue
                cur = con.execute(traducir(arbol), parametros)
                if cur.description:
                    filas = cur.fetchall()
                    partes.append((resultado([d[0] for d in cur.description], filas), len(filas)))
                else:
                    partes.append((b'', max(cur.rowcount, 0)))
            con.commit()
        except Exception as e:
            con.rollback()
            fallo = error(50000, str(e))
        finally:
            con.close()
        codigo = 0xFF if procedimiento else 0xFD
        cuerpo = b''.join(t + done(codigo, 0x11, n) for t, n in partes) + fallo
        return cuerpo + done(0xFE if procedimiento else 0xFD, 0x02 if fallo else 0, 0)


# --- Conexiones ---

def recibir(s, n):
    b = b''
    while len(b) < n:
        trozo = s.recv(n - len(b))
        if not trozo:
            return None
        b += trozo
    return b


def leer_mensaje(s):
    datos = b''
    while True:
        cabecera = recibir(s, 8)
        if cabecera is None:
            return None, None
        tipo, estado, largo = struct.unpack('>BBH', cabecera[:4])
        datos += recibir(s, largo - 8) or b''
        if estado & 1:
            return tipo, datos


def enviar(s, datos):
    trozos = [datos[i:i + 4088] for i in range(0, len(datos), 4088)] or [b'']
    for n, t in enumerate(trozos, 1):
        s.sendall(struct.pack('>BBHHBB', 4, n == len(trozos), len(t) + 8, 0, n % 256, 0) + t)


def campo(d, pos, clave=False):
    inicio, largo = struct.unpack_from('<HH', d, pos)
    b = d[inicio:inicio + 2 * largo]
    if clave:
        b = bytes((((x ^ 0xA5) << 4) & 0xF0) | ((x ^ 0xA5) >> 4) for x in b)
    return b.decode('utf-16-le')


def leer_parametros(d):
    """Parámetros de una RPC: lista de (nombre, valor)."""
    pos = struct.unpack_from('<I', d)[0]
    largo = struct.unpack_from('<H', d, pos)[0]
    pos += 4 + (0 if largo == 0xFFFF else 2 * largo - 2) + 2
    valores = []
    while pos < len(d):
        largo = d[pos]
        nombre = d[pos + 1:pos + 1 + 2 * largo].decode('utf-16-le')
        pos += 2 + 2 * largo
        tipo = d[pos]
        if tipo in (0xE7, 0xEF):
            # NVARCHAR o NCHAR: largo máximo y colación, luego el largo y el texto.
            largo = struct.unpack_from('<H', d, pos + 8)[0]
            valor = None if largo == 0xFFFF else d[pos + 10:pos + 10 + largo].decode('utf-16-le')
            pos += 10 + (0 if largo == 0xFFFF else largo)
        else:
            # INTN o BITN: largo máximo, largo y el número.
            largo = d[pos + 2]
            b = d[pos + 3:pos + 3 + largo]
            pos += 3 + largo
            valor = int.from_bytes(b, 'little', signed=True) if largo else None
        valores.append((nombre, valor))
    return valores


class Conexion(socketserver.BaseRequestHandler):
    def handle(self):
        s, base = self.request, None
        while True:
            tipo, d = leer_mensaje(s)
            if tipo is None:
                return
            if tipo == 0x12:
                # PRELOGIN: versión y cifrado no soportado, así la sesión va sin cifrar.
                enviar(s, struct.pack('>BHHBHHB', 0, 11, 6, 1, 17, 1, 0xFF) + bytes([16, 0, 0, 0, 0, 0, 2]))
            elif tipo == 0x10:
                base = self.ingresar(s, d)
                if base is None:
                    return
            elif tipo == 0x01:
                enviar(s, self.server.motor.ejecutar(base, d[struct.unpack_from('<I', d)[0]:].decode('utf-16-le'), {}, False))
            elif tipo == 0x03:
                valores = leer_parametros(d)
                parametros = {n.lstrip('@'): v for n, v in valores[2:]}
                enviar(s, self.server.motor.ejecutar(base, valores[0][1], parametros, True))
            elif tipo == 0x06:
                enviar(s, done(0xFD, 0x20, 0))

    def ingresar(self, s, d):
        """LOGIN7: usuario y contraseña de los ajustes, o inicio integrado de confianza."""
        usuario, clave, base = campo(d, 40), campo(d, 44, True), campo(d, 68)
        logins = {u.lower(): c for u, c in self.server.motor.ajustes['logins'].items()}
        if not d[25] & 0x80 and logins.get(usuario.lower()) != clave:
            enviar(s, error(18456, "Login failed for user '%s'." % usuario, 14) + done(0xFD, 0x02, 0))
            return None
        if base.lower() not in self.server.motor.bases:
            enviar(s, error(4060, 'Cannot open database "%s" requested by the login. The login failed.' % base, 11)
                   + done(0xFD, 0x02, 0))
            return None
        enviar(s, ficha(0xE3, b'\x01' + b_varchar(base) + b_varchar('master'))
               + ficha(0xE3, b'\x07\x05' + COLACION + b'\x00')
               + ficha(0xE3, b'\x04' + b_varchar('4096') + b_varchar('4096'))
               + ficha(0xAD, b'\x01' + struct.pack('>I', 0x74000004) + b_varchar('Sustituto de SQL Server') + bytes([16, 0, 0, 0]))
               + done(0xFD, 0, 0))
        return base


def navegador(instancia, puerto):
    """SQL Server Browser: responde con el puerto TCP de la instancia pedida."""
    u = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
    u.bind(('127.0.0.1', 1434))
    while True:
        d, origen = u.recvfrom(1024)
        if d[:1] == b'\x04' and d[1:].rstrip(b'\x00').decode('ascii', 'replace').lower() == instancia.lower():
            texto = ('ServerName;%s;InstanceName;%s;IsClustered;No;Version;16.0;tcp;%d;;'
                     % (socket.gethostname(), instancia, puerto)).encode('ascii')
            u.sendto(b'\x05' + struct.pack('<H', len(texto)) + texto, origen)


def main():
    archivo = os.path.join(AQUI, 'servidor_sql.json')
    with open(archivo, encoding='utf-8') as f:
        ajustes = json.load(f)
    for clave in ('datos', 'esquema'):
        ajustes[clave] = os.path.join(AQUI, ajustes[clave])
    opciones = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    opciones.add_argument('--puerto', type=int, default=ajustes['puerto'])
    opciones.add_argument('--datos', default=ajustes['datos'])
    opciones.add_argument('--muestra')
    argumentos = opciones.parse_args()
    ajustes['datos'] = argumentos.datos
    motor = Motor(ajustes)
    motor.preparar(argumentos.muestra)
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    servidor = socketserver.ThreadingTCPServer(('127.0.0.1', argumentos.puerto), Conexion)
    servidor.daemon_threads = True
    servidor.motor = motor
    threading.Thread(target=navegador, args=(ajustes['instancia'], argumentos.puerto), daemon=True).start()
    print('Sustituto de SQL Server escuchando en 127.0.0.1,%d' % argumentos.puerto, flush=True)
    servidor.serve_forever()


if __name__ == '__main__':
    main()
