/*
 * Lists the display states a prize-machine button moves through.
 */
using TorvaRa;

public enum GachaButtonState {
    None,
    Revealed,
    Hidden,
    Final,
}
