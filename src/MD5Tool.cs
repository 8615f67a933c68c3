/*
 * A class whose only member is an empty constructor, so it holds no state.
 */
using UnityEngine;
using System.Security.Cryptography;

public class MD5Tool {
	public MD5Tool(){
	}
}
