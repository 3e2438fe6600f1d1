/*
 * Keeps an integer value in step between a slider and an integer-only input field, clamped between
 * a minimum and a maximum, and reports it to a callback. Slider moves, finished text edits and the
 * curValue, maxNum and minNum setters all clamp the value, rewrite the text and call the callback,
 * even when the value did not change. isTextChangeFlag stops the slider update made during a text
 * edit from re-entering through onSliderChange.
 */
using com.xd.utils.singleselector;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace com.xd.utils.numberchooser{
	public class NumberChooser{
		public NumberChooser(){
			
		}
		private Slider _slider;
		private InputField _textInput;
		private int _maxNum;
		private int _minNum;
		private ValueChangeHandler _changeFunc;

		private int _curValue;
		private bool isTextChangeFlag;


		/// <summary>
		/// init stores the bounds without touching the slider's range; only the maxNum and minNum
		/// setters push bounds to the slider. The value starts at 0 and is shown as text straight
		/// away.
		/// </summary>
		public void init(Slider slider, InputField textInput, int maxNum, int	 minNum, ValueChangeHandler changeFunc){
			_slider = slider;
			_textInput = textInput;
			_changeFunc = changeFunc;
			_maxNum = maxNum;
			_minNum = minNum;
			
			_textInput.contentType = InputField.ContentType.IntegerNumber;
			_textInput.characterLimit = 10;
			_textInput.text = string.Empty + _curValue;
			_textInput.onEndEdit.AddListener(onTextChange);
			
			_slider.normalizedValue = 0;//需要先设置滑动条为0，避免value，maxvalue，minvalue引起的滑动条变化触发onsliderchange
			_slider.onValueChanged.AddListener (onSliderChange);
		}
		
		
		public int maxNum{
			set{
				_maxNum = value;
				_slider.maxValue = _maxNum;
				checktextInputRange();
				sliderRefresh();
				checkValueChange();
			}
		}
		
		public int minNum {
			set{
				_minNum = value;
				_slider.minValue = _minNum;
				checktextInputRange();
				sliderRefresh();
				checkValueChange();
			}
		}
		
		public int curValue {
			get{
				return _curValue;
			}
			set{
				_curValue = value;
				checktextInputRange();
				sliderRefresh();
				checkValueChange();
			}
		}
		public void setMini(){
			curValue = _minNum;
		}
		public void setMax(){
			curValue = _maxNum;
		}
		
		
		public bool visible{
			set {
				_textInput.gameObject.SetActive(value);
				_slider.gameObject.SetActive(value);
			}
		}
		private void onSliderChange(float value){
			if(isTextChangeFlag){
				return;
			}
			// The float is truncated toward zero, so 3.7 becomes 3 before clamping.
			this._curValue = (int)value;
			checktextInputRange();
			checkValueChange();
		}
		
		private void onTextChange(string value){
			isTextChangeFlag = true;
			long parsedValue;
			// Blank or unparsable text gives 0. Parsing as long and then limiting to the int range
			// keeps a long digit string from overflowing: "99999999999" becomes int.MaxValue, then
			// the maximum.
			this._curValue = (string.Empty == value.Trim() || !long.TryParse(value, out parsedValue))?0:(int)Math.Max(int.MinValue, Math.Min(int.MaxValue, parsedValue));
			checktextInputRange();
			sliderRefresh();
			checkValueChange();
			isTextChangeFlag = false;
		}
		
		private void checkValueChange(){
			_changeFunc(_curValue);
		}
		
		private void sliderRefresh(){
			if(_maxNum == 0){
				_slider.normalizedValue =  0;//需要先设置滑动条为0，避免value，maxvalue，minvalue引起的滑动条变化触发onsliderchange
				return ;
			}
			_slider.value = _curValue;
		}
		
		private void checktextInputRange(){
			// Example: with bounds 1 to 10, value 25 gives 10 and value 0 gives 1. The text is
			// rewritten every time.
			if(_curValue > _maxNum){
				_curValue = _maxNum;
			}else if(_curValue < _minNum){
				_curValue =  _minNum;
			}
			_textInput.text =  string.Empty + _curValue;
		}
	}
}
