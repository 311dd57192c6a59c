.=II_Shoes1: MeshFilter, MeshRenderer(sharedMaterials=II_Shoes1)
