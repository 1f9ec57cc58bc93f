/*
 * Declares the callback signatures raised when an observed value changes, with or without the
 * Observable that changed.
 */
using UnityEngine;

public delegate void ValueChangedEvent();
public delegate void ValueChangedEvent<T>(Observable<T> value);
