/*
 * Declares a function shape that maps a character to a number.
 */
using I2.Loc;
using TorvaRa;
using TorvaRa.Audio;
using TorvaRa.CSharpExtensions;

public delegate float GachaCharacterParameterFunction(CharacterObject character);
