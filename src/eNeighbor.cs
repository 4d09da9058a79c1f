/// <summary>
/// The six directions around a hex, clockwise from up (see QuarkManager.Neighbor).
/// </summary>
public enum eNeighbor {
    One,
    Two,
    Three,
    Four,
    Five,
    Six
}
