/// <summary>
/// A tile's colour. Electrons are colourless filler; the anti colours belong to anti-quarks.
/// </summary>
public enum eColor {
    red,
    green,
    blue,
    electron,
    antired,
    antigreen,
    antiblue
}
