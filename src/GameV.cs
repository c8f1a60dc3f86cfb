/*
 * Shared constants: scene names passed to Application.LoadLevel, PlayerPrefs keys, and the code
 * strings that Loading2 compares with the value saved under "thisAPPCode" to choose an AR scene.
 */
using UnityEngine;

public class GameV : MonoBehaviour {
	public const string start_Scene = "StartScene";
 	public const string help_Scene = "HelpScene";
	public const string show_Scene = "ShowingScene";

	public const string ar_lifangti = "AR_lifangti";
	public const string ar_zhiye = "AR_zhiye";
	public const string ar_shengxiao = "AR_shengxiao";
	public const string ar_jieri = "AR_jieri";
	public const string ar_jiaotong = "AR_jiaotong";

	public const string load_Scene = "LoadingScene";
	public const string xiangce_Scene = "xiangceScene";

	/// <summary>
	/// PlayerPrefs keys; GameCollion reads the saved volume under soundKey.
	/// </summary>
	public const string timekey = "TIME";
	public const string soundKey ="SOUND";
	public static int nowLoadingScene = 100;

	public const string five_Scene = "five";

	//AR 识别码场景 
	public const string yanzheng_Scene = "YanZhengScene";
	public const string ar_test = "AR_test";

	//True Code
	public const string zhiyeTrueCode = "09";
	public const string shengxiaoTrueCode = "010";
	public const string duomiantiTrueCode = "08";
	public const string jieriTrueCode = "07";
	public const string jiaotongTrueCode = "06";
	public const string fiveTrueCode = "015";//内部



	public const string zhiyekey = "zhiye";
	public const string shengxiaokey = "shengxiao";
	public const string lifangtikey = "duomianti";
	public const string jierikey = "jieri";
	public const string jiaotongkey = "jiaotong";
}
