/// <summary>
/// Two curtain directions; Down is first, so it is the default value 0.
/// </summary>
public enum CurtainDirection { Down, Up }
