using System;

/// <summary>
/// 关卡信息
/// </summary>
public class GuanKaRecord{
	/// <summary>
	/// 小关卡ID
	/// </summary>
	public String smallID;

	/// <summary>
	/// 难度
	/// </summary>
	public GuanKaDifficulty Difficulty;
}
