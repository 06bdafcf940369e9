/*
 * Holds device and screen details that JsonUtility parses on Android or that are filled in by hand
 * in the editor; public field names serve as JSON keys, and missing keys keep the defaults.
 */
using System;

[Serializable]
public class HardwareInfoProto
{
    public int widthPixels = 0;
    public int heightPixels = 0;
    public float dpi = 0;
    public float screenInch = 0;
    public bool hevc = false;

    public String ua;
    public String brand;
    public String model;

    public String os_sum;
    public String os_rel;
    public String mac;
    public String wifi;
    public String androidId;
    public String deviceId;
    public String cpuName;
}
