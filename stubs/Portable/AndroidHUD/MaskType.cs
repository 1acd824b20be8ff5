// Stand-in for AndroidHUD's MaskType (the AndHUD class itself is in the Android stand-in).
namespace AndroidHUD
{
    public enum MaskType { None, Clear, Black }
}
