.=MM_Shoes01
shoes: SkinnedMeshRenderer(sharedMaterials=shoes, bones=Bip01 L Calf;Bip01 L Foot;Bip01 L Toe0;Bip01 R Calf;Bip01 R Foot;Bip01 R Toe0)
