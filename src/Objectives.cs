/// <summary>
/// The baryons a level can ask for. ObjectiveManager holds each one's flavours, spin, symbol and
/// score.
/// </summary>
public enum Objectives {
    Protons,
    Neutrons,
    Deltas,
    DeltaPlusPlus,
    DeltaPlus,
    DeltaNaught,
    DeltaMinus,
    SigmaPlus,
    SigmaMinus,
    SigmaStarPlus,
    SigmaStarMinus,
    XiNaught,
    XiMinus,
    XiStarNaught,
    XiStarMinus,
    OmegaMinus,
    CharmedSigmaPlusPlus,
    CharmedSigmaNaught,
    CharmedSigmaStarPlusPlus,
    CharmedSigmaStarNaught,
    CharmedOmegaNaught,
    CharmedOmegaStarNaught,
    DoublyCharmedXiPlusPlus,
    DoublyCharmedXiPlus,
    DoublyCharmedXiStarPlusPlus,
    DoublyCharmedXiStarPlus,
    DoublyCharmedOmegaPlus,
    DoublyCharmedOmegaStarPlus,
    TripleCharmedOmega
}
