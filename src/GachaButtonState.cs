/*
 * Lists the display states a prize-machine button moves through.
 */
using TorvaRa;
using TorvaRa.ButtonAnimations;

public enum GachaButtonState {
    None,
    Revealed,
    Hidden,
    Final,
}
