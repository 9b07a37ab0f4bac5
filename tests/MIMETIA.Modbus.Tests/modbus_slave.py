# Modbus TCP slave of the MIMETIA.Modbus tests (pymodbus): 127.0.0.1:<argv[1]>, unit 1 (other units get no answer), wire address = index
import sys
from pymodbus.server import StartTcpServer
from pymodbus.datastore import ModbusSequentialDataBlock as B, ModbusSlaveContext, ModbusServerContext

ctx = ModbusSlaveContext(co=B(0, [1, 0, 1] + [0] * 97), di=B(0, [0, 1] + [0] * 98), ir=B(0, [7, 0x8001] + [0] * 98),
                         hr=B(0, [0xFFFE, 65000, 0x5678, 0x1234, 0xE979, 0xC2F6] + [0] * 94), zero_mode=True)
StartTcpServer(context=ModbusServerContext(slaves={1: ctx}, single=False), address=("127.0.0.1", int(sys.argv[1])), allow_reuse_address=True, ignore_missing_slaves=True)
