/*
 * Empty serializable class that holds no fields of its own.
 */
using System;

[Serializable]
public class BaseConfigData {}
