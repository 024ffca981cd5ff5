/**
	@file	Callbacks.cs
 
	@brief	<p>
			Callback 함수 delegate 선언 소스 파일</p>
**/


/**
	@brief	Callback delegate(parameter없음)
*/
public delegate void Callback();

/**
	@brief	Callback delegate(parameter 1 개)
*/
public delegate void Callback<T>(T arg1);

/**
	@brief	Callback delegate(parameter 2 개)
*/
public delegate void Callback<T, U>(T arg1, U arg2);

/**
	@brief	Callback delegate(parameter 3 개)
*/
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);
