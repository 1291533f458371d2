using System;
using System.Collections.Generic;

/// <summary>
/// Bluetooth frame exchanged with the motor card:
/// A3, marker, length high, length low, command, data..., CRC high, CRC low, 0x20.
/// The length counts the command and the data bytes; the CRC (CRC-16/CCITT-FALSE) covers the
/// length, the command and the data.
/// </summary>
[Serializable]
public class Trame
{
    public const byte HEADER = 0xA3;
    public const byte MARKER = 0x01;
    public const byte TRAILER = 0x20;

    // CRC bytes of the last frame built or checked.
    public byte ucCrcHigh;
    public byte ucCrcLow;

    public byte[] EnvoiTrame(byte cmd, byte[] data)
    {
        List<byte> trame = new List<byte>();
        int length = data.Length + 1;
        trame.Add(HEADER);
        trame.Add(MARKER);
        trame.Add((byte)(length >> 8));
        trame.Add((byte)(length & 0xFF));
        trame.Add(cmd);
        trame.AddRange(data);
        CalculCRC(trame.ToArray(), 2, trame.Count - 2);
        trame.Add(ucCrcHigh);
        trame.Add(ucCrcLow);
        trame.Add(TRAILER);
        return trame.ToArray();
    }

    public bool VerifCRC(byte[] trame)
    {
        if (trame == null || trame.Length < 8)
        {
            return false;
        }
        int length = (trame[2] << 8) + trame[3];
        if (length + 7 != trame.Length)
        {
            return false;
        }
        CalculCRC(trame, 2, trame.Length - 5);
        return trame[trame.Length - 3] == ucCrcHigh && trame[trame.Length - 2] == ucCrcLow;
    }

    // CRC-16/CCITT-FALSE: polynomial 0x1021, initial value 0xFFFF, no reflection, no final xor.
    public ushort CalculCRC(byte[] buffer, int start, int count)
    {
        ushort crc = 0xFFFF;
        for (int i = start; i < start + count; i++)
        {
            crc ^= (ushort)(buffer[i] << 8);
            for (int bit = 0; bit < 8; bit++)
            {
                crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
        }
        ucCrcHigh = (byte)(crc >> 8);
        ucCrcLow = (byte)(crc & 0xFF);
        return crc;
    }
}
