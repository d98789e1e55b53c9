/*
 * Serializable records pairing each ad position with a limit count and reset time, gathered into
 * one wrapper list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct DALVEREX_AdsLimited
{
    public DALVEREX_BaseGameData.TypeADSPosition adsPosition;
    public int limitedAds;
    public int resetTime;
}

[Serializable]
public struct List_DALVEREX_AdsLimied
{
    public List<DALVEREX_AdsLimited> list_adsLimited;
}
