/*
 * Command byte codes, including CMD_OK and CMD_ERROR, held as mutable instance fields rather than
 * constants.
 */
using UnityEngine;

public class CMD_Trame
{
    public byte CMD_INFO = 0x10;
    public byte CMD_CONFIG = 0x20;
    public byte CMD_CONFIG_WRITE = 0x21;
    public byte CMD_ACTION = 0x30;
    public byte CMD_READ_MEASURE = 0x40;
    public byte CMD_OK = 0xF0;
    public byte CMD_ERROR = 0xF1;
}
