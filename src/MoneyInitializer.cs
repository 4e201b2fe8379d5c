/*
 * On the first run, when the IsFirstOpen flag in PlayerPrefs is missing or 0, sets the flag and
 * stores a starting HaveMoney of 250.
 */
using UnityEngine;

public static class MoneyInitializer
{
    public static void MoneyInit()
    {
        if (PlayerPrefs.GetInt("IsFirstOpen",0) == 0)
        {
            PlayerPrefs.SetInt("IsFirstOpen",1);
            PlayerPrefs.SetInt("HaveMoney", 250);
        }
    }
}
