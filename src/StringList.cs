using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List형식의 문자열값을 서로 연결한다.
/// 상점 인큐베이터 이펙트 선택 예)
/// 기획의 요구: 루틴일 때 / 준비일 때 디펜스, 버블팝 색상을 다르게 보여달라.
/// 이를 DataDefine.AccessoryType별로 분류하기가 너무 번잡해서 StringList을 이용하여 각 내용을 대입한다.
/// 인큐베이터 3개을 기준으로 DefenseAccessories, RoutineDefenseAccessories, PrepareDefenseAccessories가
/// 서로 대입되어있다.
/// 
/// 
/// 기획의 요구2 : 특정조건에서 TINY버튼을 안보이게 처리
/// </summary>
[AddComponentMenu("Daltarix/RoadToOz/StringList")]
public class StringList : MonoBehaviour
{
	/// <summary>
	/// 선택할 가능성이 있는 문자열의 목록
	/// </summary>
	public List<string> stringList = new List<string>() { string.Empty };

	/// <summary>
	/// 현재 선택된 문자열목록
	/// </summary>
	public List<string> selectedStringList = new List<string>();

	/// <summary>
	/// 임의로 지정된 boolean 값
	/// </summary>
	public List<bool> flagList = new List<bool>();
}
