namespace ModbusInterface
{
}
