/*
 * Shows a stat as a fraction of its maximum on a progress bar; a temporary value also prints the
 * number in the bonus label, and a permanent value clears it.
 */
using UnityEngine;

public class AnimalStat : MonoBehaviour 
{
  public UpgradeStatsProgress m_progressBar;
  public UILabel m_bonusLabel;

  public void SetTempValue(int newValue, int maxValue)
  {
	  float newProgress = (float)newValue / (float)maxValue;
	  
	  m_progressBar.SetTemporaryProgress(newProgress);
	  
	  m_bonusLabel.text =  newValue.ToString();
  }
  
  public void SetPermValue(int newValue, int maxValue)
  {
	   float newProgress = (float)newValue / (float)maxValue;
	  
	  m_progressBar.SetPermanentProgress(newProgress);
	  
	  m_bonusLabel.text = string.Empty;
  }

}
