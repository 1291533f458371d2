/// <summary>
/// Plain data holder for a test frame. TENSION, TEMPERATURE_SENSOR and ACTUAL_CURRENT are floats,
/// TEST_FORMAT and ID_ACCELERO_ADXL344 are ints, other identifiers, versions and states are
/// strings, and each instance gets its own three eight-byte RESERVED arrays.
/// </summary>
public class CMD_TRAMETEST
{
    public int TEST_FORMAT;
    public float TENSION;
    public string MAC_ADRESSwifi;
    public string MAC_ADRESSbluetooth;
    public int ID_ACCELERO_ADXL344;
    public string EEPROM_STATE;
    public string STATE_IO_EXPANDER;
    public byte[] RESERVED1 = new byte[8];
    public byte[] RESERVED2 = new byte[8];
    public string ID_ACCELERO_LSM9D;
    public string HW_SW_VERSIONATTINY;
    public float TEMPERATURE_SENSOR;
    public float ACTUAL_CURRENT;
    public string STM32_VERSION;
    public byte[] RESERVED3 = new byte[8];
    public string MOTOR_STATE;
}
