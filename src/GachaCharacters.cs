/*
 * Declares a function shape that maps a character to a number.
 */
using I2.Loc;
using TorvaRa;
using TorvaRa.Audio;

public delegate float GachaCharacterParameterFunction(CharacterObject character);
