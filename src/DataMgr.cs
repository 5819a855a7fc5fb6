/*
 * Account kinds with explicit values: anonymous is 0 and registered is 1. Sex values also have a
 * third entry, 2, for unknown.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using LitJson;
using UnityEngine.SceneManagement;
using Cinemachine;

public enum TGTUserType
{
  TGTTypeAnonymous = 0,
  TGTTypeRegistered = 1,
}

public enum TGTUserSex
{
  TGTSexMale = 0,    //男
  TGTSexFemale = 1,    //女
  TGTSexUnknown = 2
}
