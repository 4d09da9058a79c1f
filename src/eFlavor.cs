/// <summary>
/// The six quark flavours.
/// </summary>
public enum eFlavor {
    up,
    down,
    charm,
    strange,
    top,
    bottom
}
