/*
 * Scene-wide tally of a stage's patients, kept as plain int counters that other components update
 * through the instance accessor. Arrivals are counted per disease type and age group. Treatments,
 * cures, deaths and costs are counted per disease type, and treatments, cures, building spend and
 * capacity refusals per facility. Callers must pass matching keys: facility display-name strings,
 * a disease int from 1 to 4, the DiseaseType enum, or a building index from 0 to 4. Any other
 * value matches no case and changes nothing.
 */
using UnityEngine;

public class StageStats : MonoBehaviour {
	
	static StageStats m_instance;
	
	public int diseaseType1; 	// diseaseTypeN contains total amount of young & elders of the disease
	public int diseaseType2;
	public int diseaseType3;
	public int diseaseType4;
	public int diseaseType5;	//emergencies
	
	public int type1Cured;
	public int type2Cured;
	public int type3Cured;
	public int type4Cured;
	public int type5Cured;
	
	public int type1Treating;
	public int type2Treating;
	public int type3Treating;
	public int type4Treating;
	public int type5Treating;
	
	public int type1Dead;
	public int type2Dead;
	public int type3Dead;
	public int type4Dead;
	public int type5Dead;
	
	/// <summary>
	/// NewYoung, NewElder and NewEmergency raise an age count together with diseaseTypeN, so
	/// youngTypeN plus elderTypeN equals diseaseTypeN as long as only these methods write them.
	/// </summary>
	public int youngType1;
	public int youngType2;
	public int youngType3;
	public int youngType4;
	public int youngType5;
	
	public int elderType1;
	public int elderType2;
	public int elderType3;
	public int elderType4;
	public int elderType5;
	
	public int type1TreatingCost;				// each cost is the sum of what was paid for that disease type
	public int type2TreatingCost;
	public int type3TreatingCost;
	public int type4TreatingCost;
	public int type5TreatingCost;

	public int healthCenterMoney; 	//these next 5 variables are buidling cost
	public int pharmacyMoney;		//counted in respective order
	public int upaMoney;
	public int emergencyMoney;
	public int hospitalMoney;

	public int healthCenterCured; 	//total patients cured by these health facilities
	public int pharmacyCured;
	public int upaCured;
	public int hospitalCured;
	public int emergencyCured;
	public int emergencySpecialCured;
	
	public int treatingAtHealthCenter; // these next 5 variables are the current
	public int treatingAtPharmacy;	// sum of patients treating at the sweet spot
	public int treatingAtUpa;
	public int treatingAtHospital;
	public int treatingAtEmergency;			//emergencies from the circunstancial emergency
	public int treatingAtEmergencySpecial;	// type 5 sickness 
	
	public int noCapacityHealthCenter;	//datas counting when a patient intention to treat or go to emergency
	public int noCapacityPharmacy;		//wasn't allowed because the facility didn't have enough capacity
	public int noCapacityUpa;			// last status field refreshed when the patients are capable of moving again
	public int noCapacityHospital;
	
	/// <summary>
	/// Looks up the scene's StageStats on first use and caches it; if none exists, the lookup
	/// repeats on every access and returns null.
	/// </summary>
	public static StageStats instance { 
		get { 
			if(m_instance == null) m_instance = FindObjectOfType<StageStats>();
			return m_instance; 
		}
	}
	
	/// <summary>
	/// Covers types 1 to 4 only; type 5 goes through NewEmergency. For example, NewYoung(2) raises
	/// diseaseType2 and youngType2 by one each, while NewYoung(5) changes nothing.
	/// </summary>
	public void NewYoung(int sicknessType){
		
		switch(sicknessType){
		case 1:
			diseaseType1++;
			youngType1++; 
			break;
		case 2:
			diseaseType2++;
			youngType2++;
			break;
		case 3:
			diseaseType3++;
			youngType3++;
			break;
		case 4:
			diseaseType4++;
			youngType4++;
			break;
		}
	}
	
	public void NewElder(int sicknessType){
		
		switch(sicknessType){
		case 1:
			diseaseType1++;
			elderType1++; 
			break;
		case 2:
			diseaseType2++;
			elderType2++;
			break;
		case 3:
			diseaseType3++;
			elderType3++;
			break;
		case 4:
			diseaseType4++;
			elderType4++;
			break;
		}
	}
	
	/// <summary>
	/// Type 5 arrivals take a bool for age instead of a type number.
	/// </summary>
	public void NewEmergency(bool p_isYoung){
		
		diseaseType5++;
		
		if(p_isYoung)
			youngType5++;
		else
			elderType5++;
	}
	
	/// <summary>
	/// Pairs with EmergencyCured on treatingAtEmergency, which is separate from the Emergência
	/// facility counters used by PersonTreatingAt and PersonCuredAt.
	/// </summary>
	public void TreatingEmergency(){
		treatingAtEmergency++;
	}
	
	public void EmergencyCured(){
		emergencyCured++;
		treatingAtEmergency--;
	}
	
	/// <summary>
	/// Moves one patient from the facility's treating count to its cured count. Names must match
	/// exactly, accents included. A cure without an earlier PersonTreatingAt for the same name
	/// pushes the treating count below zero.
	/// </summary>
	public void PersonCuredAt(string facilityName){
		switch(facilityName){
		case "Posto de Saúde":
			healthCenterCured++;
			treatingAtHealthCenter--;
			break;
		case "Emergência":
			emergencySpecialCured++;
			treatingAtEmergencySpecial--;
			break;
		case "Hospital":
			hospitalCured++;
			treatingAtHospital--;
			break;
		case "Farmácia":
			pharmacyCured++;
			treatingAtPharmacy--;
			break;
		case "UPA":
			upaCured++;
			treatingAtUpa--;
			break;
		}
	}
	
	/// <summary>
	/// Simple maps to type 1, and so on up to Emergency as type 5; amounts accumulate.
	/// </summary>
	public void TreatmentCost(DiseaseType p_disease, int treatmentCost){
		switch(p_disease){
		case DiseaseType.Simple:
			type1TreatingCost += treatmentCost;
			break;
		case DiseaseType.Average:
			type2TreatingCost += treatmentCost;
			break;
		case DiseaseType.Serious:
			type3TreatingCost += treatmentCost;
			break;
		case DiseaseType.VerySerious:
			type4TreatingCost += treatmentCost;
			break;
		case DiseaseType.Emergency:
			type5TreatingCost += treatmentCost;
			break;
		}
	}
		
	public void PersonTreating(DiseaseType p_disease){
		switch(p_disease){
		case DiseaseType.Simple:
			type1Treating++;
			break;
		case DiseaseType.Average:
			type2Treating++;
			break;
		case DiseaseType.Serious:
			type3Treating++;
			break;
		case DiseaseType.VerySerious:
			type4Treating++;
			break;
		case DiseaseType.Emergency:
			type5Treating++;
			break;
		}
	}
	
	/// <summary>
	/// Decrements the count that PersonTreating raised, so each call needs an earlier
	/// PersonTreating of the same type to keep typeNTreating at or above zero.
	/// </summary>
	public void PersonCured(DiseaseType p_disease){
		switch(p_disease){
		case DiseaseType.Simple:
			type1Cured++;
			type1Treating--;
			break;
		case DiseaseType.Average:
			type2Cured++;
			type2Treating--;
			break;
		case DiseaseType.Serious:
			type3Cured++;
			type3Treating--;
			break;
		case DiseaseType.VerySerious:
			type4Cured++;
			type4Treating--;
			break;
		case DiseaseType.Emergency:
			type5Cured++;
			type5Treating--;
			break;
		}
	}
	
	/// <summary>
	/// Raises only the dead count; typeNTreating is left as it is.
	/// </summary>
	public void PersonDied(DiseaseType p_disease){
		switch(p_disease){
		case DiseaseType.Simple:
			type1Dead++;
			break;
		case DiseaseType.Average:
			type2Dead++;
			break;
		case DiseaseType.Serious:
			type3Dead++;
			break;
		case DiseaseType.VerySerious:
			type4Dead++;
			break;
		case DiseaseType.Emergency:
			type5Dead++;
			break;
		}
	}
	
	/// <summary>
	/// Indexes 0 to 4 map to health center, pharmacy, UPA, emergency and hospital. For example,
	/// FacilityBuilt(3, 500) adds 500 to emergencyMoney.
	/// </summary>
	public void FacilityBuilt(int p_index, int amount){
		
		switch(p_index){
		case 0:
			healthCenterMoney += amount;
			break;
		case 1:
			pharmacyMoney += amount;
			break;
		case 2:
			upaMoney += amount;
			break;
		case 3:
			emergencyMoney += amount;
			break;
		case 4:
			hospitalMoney += amount;
			break;
		}
	}
	
	/// <summary>
	/// Emergência feeds treatingAtEmergencySpecial here, not treatingAtEmergency.
	/// </summary>
	public void PersonTreatingAt(string p_facilityName){
		switch(p_facilityName){
		case "Posto de Saúde":
			treatingAtHealthCenter++;
			break;
		case "Farmácia":
			treatingAtPharmacy++;
			break;
		case "UPA":
			treatingAtUpa++;
			break;
		case "Emergência":
			treatingAtEmergencySpecial++;
			break;
		case "Hospital":
			treatingAtHospital++;
			break;
		}
	}
	
	/// <summary>
	/// Has no Emergência case, so refusals there are not counted.
	/// </summary>
	public void NoCapacityAt(string p_facilityName){
		switch(p_facilityName){
		case "Posto de Saúde":
			noCapacityHealthCenter++;
			break;
		case "Farmácia":
			noCapacityPharmacy++;
			break;
		case "UPA":
			noCapacityUpa++;
			break;
		case "Hospital":
			noCapacityHospital++;
			break;
		}
		
	}
}
